/*
 * Declares the button, result and icon enumerations used for message box pages.
 */
using FendaNor.Common;
using FendaNor.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace FendaNor.Common
{
    public class MessageBoxCommon
    {
        /// <summary>
        /// Each button value equals the matching MessageBoxPageResult value, so a cast between the
        /// two enums keeps its meaning.
        /// </summary>
        public enum MessageButton
        {
            None = 0,
            OK = (int)MessageBoxPageResult.OK,
            Cancel = (int)MessageBoxPageResult.Cancel,
            Yes = (int)MessageBoxPageResult.Yes,
            No = (int)MessageBoxPageResult.No
        };
        public enum MessageBoxPageResult
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Yes = 4,
            No = 6
        }
        public enum MessageBoxPageImage
        {
           /// <summary>
           /// Values count up from zero: Info 1, Warning 2, Error 3, Question 4.
           /// </summary>
           None = 0, Info, Warning, Error, Question
        }

        public MessageBoxCommon()
        {
        }
    }
}
