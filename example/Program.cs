using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Win.Spread;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDSReportEntity.Entity;
using Kingdee.BOS.KDSSpreadEntity.Util;

namespace Example
{
    /// <summary>
    /// Saves the layout JSON file named on the command line into a report, opens the report
    /// again and prints the viewer JSON, the named styles and the sheets that hold locked cells.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            JSONObject layout = JSONObject.Parse(File.ReadAllText(args[0]));
            EKDReport report = new EKDReport();
            JsonToSpread.Json2Spread(report, layout, null);

            NamedStyleCollection namedStyles;
            Dictionary<string, bool> lockedSheets;
            JSONObject json = new SpreadToJson(report).EKDReport2Json(out namedStyles, out lockedSheets);
            Console.WriteLine(json.ToString());
            foreach (NamedStyle namedStyle in namedStyles)
            {
                Console.WriteLine("named style: " + namedStyle.Name);
            }
            Console.WriteLine("sheets with locked cells: " + string.Join(", ", lockedSheets.Keys));
        }
    }
}
