/*
 * Plain data holder with three public string fields: extension, description and icon.
 */
namespace FendaNor.Model
{
    class FileAssociationSetup
    {
        public string Ext;
        public string Description;
        public string Icon;
    }
}
