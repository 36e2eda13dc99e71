/*
 * Contract for a dialog that shows a selected image and reports whether it is visible.
 */
namespace FendaNor.Common
{
    internal interface ISelectedImageDialog
    {
        #region Methods
        // = Properties =
        bool IsVisible { get; }

        // = Methods =
        void ShowDialog();
        void HideDialog();
        #endregion
    }
}
