/*
 * Holds a file extension with its description and icon as plain public fields.
 */
using Microsoft.Win32;
using System.Windows;

namespace FendaNor.Model
{
    class FileAssociationSetup
    {
        public string Ext;
        public string Description;
        public string Icon;
    }
}
