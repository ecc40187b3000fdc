/*
 * Reads named values from a Settings table by taking the first row whose Name matches; First
 * throws if no row has that name.
 */
using System.Linq;

namespace Taltatia.GGJ2020
{
    public static class Extensions
    {
        public static int GetIntValue(this Settings settings, string settingName)
        {
            int val;
            // TryParse leaves val at 0 on failure, so a non-numeric entry reads as zero.
            int.TryParse(settings.dataArray.Where(da => da.Name == settingName).First().Variablevalue, out val);
            return val;
        }

        public static string GetStringValue(this Settings settings, string settingName)
        {
            return settings.dataArray.Where(da => da.Name == settingName).First().Variablevalue;
        }
    }
}
