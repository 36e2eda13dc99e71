/*
 * Loads label strings for one culture from a .resx file into an in-memory dictionary and answers
 * lookups from it. Construction sets CultureInUse, switches the calling thread's CurrentCulture to
 * that culture and fills the map. If the culture's file is missing, it falls back to en-GB.resx
 * under LANGUAGE_PATH. Any exception during setup is logged and leaves the map with whatever was
 * read so far, so lookups then return null or the caller's default. GetResource also turns literal
 * \n sequences into line breaks and \" into plain quotes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;

namespace FendaNor.Common
{
    public class LabelsProvider
    {        
        /// <summary>
        /// Set before any step that can throw, so it holds the requested name even when setup
        /// fails.
        /// </summary>
        public string CultureInUse;
        /// <summary>
        /// Maps each resource key to its text; when a key is repeated, the last value read wins.
        /// </summary>
        private Dictionary<string, string> resourceMap = new Dictionary<string, string>();
        #region constructors

        public LabelsProvider()
        {
            InitProvider(Globals.UI_LANGUAGE);
        }

        public LabelsProvider(string useCulture)
        {
            InitProvider(useCulture);
        }
        #endregion

        #region methods

        private void InitProvider(string useCulture)
        {
            try
            {
                CultureInUse = useCulture;

                var currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                Globals.LogDebug($"Current System Culture = Title: {currentCulture.Name}, NativeName: {currentCulture.NativeName}, LCID: {currentCulture.LCID}");
                string filename = Globals.GetLanguageFileFullPath(CultureInUse);
                // A missing file is only logged here; FillResourceMap chooses the fallback file.
                if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
                {
                    Globals.LogError($"Can't find the resource datFile for New Custom Culture: {CultureInUse}");
                }
                // An unknown culture name throws here, which skips loading and leaves the map
                // empty.
                currentCulture = new System.Globalization.CultureInfo(CultureInUse);
                // Only this thread's CurrentCulture changes; CurrentUICulture and other threads
                // keep theirs.
                System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                Globals.LogInfo($"Changed to Custom Culture from app.config = Title: {currentCulture.Name}, NativeName: {currentCulture.NativeName}, LCID: {currentCulture.LCID}");
                FillResourceMap(filename);
            }
            catch (Exception ex)
            {
                Globals.LogError(ex.Message);
            }
        }

        private void FillResourceMap(string fileName)
        {
            ResXResourceReader rsxr = null;
            // File.Exists is false for a null or empty path, so those cases also take the en-GB
            // fallback.
            if (File.Exists(fileName))
            {
                rsxr = new ResXResourceReader(fileName);
                try
                {
                    foreach (DictionaryEntry d in rsxr)
                    {
                        // A non-string value throws InvalidCastException, which InitProvider
                        // catches and logs.
                        resourceMap[(string)d.Key] = (string)d.Value;
                    }
                    // Returning skips the fallback below, while finally still closes the reader.
                    return;
                }
                finally
                {
                    rsxr.Close();
                }
            }
            fileName = Path.Combine(Globals.LANGUAGE_PATH, "en-GB.resx");
            rsxr = new ResXResourceReader(fileName);
            foreach (DictionaryEntry d in rsxr)
            {
                resourceMap[(string)d.Key] = (string)d.Value;
            }
            rsxr.Close();
        }

        public string GetResource(string resourceId)
        {
            string res;
            if (resourceMap != null && resourceMap.TryGetValue(resourceId, out res))
            {
                // Empty or whitespace-only values are returned exactly as stored.
                if (!string.IsNullOrWhiteSpace(res))
                {
                    // Splits on the two characters backslash and n, not on a real newline.
                    string[] parts = res.Split(new string[] { "\\n" }, StringSplitOptions.None);
                    if (parts.Length > 1)
                    {
                        StringBuilder sb = new StringBuilder();
                        // Select is lazy, so ToList forces each AppendLine; every part, the last
                        // one included, gets Environment.NewLine, so A\nB becomes A, newline, B,
                        // newline.
                        parts.Select(part => { return sb.AppendLine(part); }).ToList();
                        res = sb.ToString();
                    }
                    res = res.Replace("\\\"", "\"");
                }
                return res;
            }
            return null;
        }
        public string GetResource(string resourceId, string defaultValue)
        {
            var res = GetResource(resourceId);
            // A stored empty or whitespace value is returned as is, not replaced by the default.
            if (res is null)
                return defaultValue;
            else
                return res;
        }

        /// <summary>
        /// Returns the live map, so changes made by a caller affect every later lookup.
        /// </summary>
        public Dictionary<string, string> GetLabels(string resID)
        {
            return resourceMap;
        }

        public string GetLabelTranslation(string label, string defaultTranslation = "")
        {
            Dictionary<string, string> labelTranslations = GetLabels("");
            string ret = "";
            // On a miss, TryGetValue sets ret to null and the default replaces it; unlike
            // GetResource, the text is not unescaped.
            if (!labelTranslations.TryGetValue(label, out ret))
            {
               ret = defaultTranslation;
            }
            return ret;
        }

        #endregion
    }
}
