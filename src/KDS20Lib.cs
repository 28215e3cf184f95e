using System.IO;
using System.IO.Compression;
using FarPoint.Win.Spread.CellType;

namespace Kingdee.BOS.WinForm.KDS20Lib
{
    /// <summary>
    /// Compresses and restores bytes with GZip.
    /// </summary>
    public class KDZipLib
    {
        public byte[] Zip(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public byte[] UnZip(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                zip.CopyTo(output);
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// An accounting cell: a currency symbol set apart and a fixed number of decimals.
    /// </summary>
    public class KDAccountCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; }

        public bool ShowCurrencySymbol { get; set; }

        public string CurrencySymbol { get; set; }
    }

    /// <summary>
    /// A number in scientific notation.
    /// </summary>
    public class KDScientCountCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; }
    }
}
