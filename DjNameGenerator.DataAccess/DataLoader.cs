/*
 * Reads a JSON resource embedded in this assembly, returning an empty string if anything fails.
 */
using System.Reflection;

namespace DjNameGenerator.DataAccess
{
    public class DataLoader
    {
        public static string GetData(string filename)
        {
            try
            {
                string jsonStr = string.Empty;

                // Filename "x" maps to resource DjNameGenerator.DataAccess.Json.x.json; a missing
                // resource yields a null stream, so the reader throws and the catch returns empty.
                using (StreamReader sr = new StreamReader(typeof(DataLoader).GetTypeInfo().Assembly.GetManifestResourceStream("DjNameGenerator.DataAccess.Json." + filename + ".json")))
                {
                    jsonStr = sr.ReadToEnd();
                }

                return jsonStr;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
