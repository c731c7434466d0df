// Stands in for ZXing.Net's core types the app uses (ZXing.BarcodeFormat, ZXing.Result).
namespace ZXing
{
    public enum BarcodeFormat
    {
        QR_CODE = 2048,
    }

    /// <summary>A decoded barcode.</summary>
    public class Result
    {
        public Result(string text, BarcodeFormat format = BarcodeFormat.QR_CODE)
        {
            Text = text;
            BarcodeFormat = format;
        }

        public string Text { get; }

        public BarcodeFormat BarcodeFormat { get; }
    }
}
