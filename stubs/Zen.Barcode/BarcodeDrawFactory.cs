// Stand-in for Zen.Barcode's BarcodeDrawFactory (the library is not served here). The text is
// encoded by ZXing.Net's writers (interleaved 2 of 5, Code 128 with its check symbol) and each module
// of the resulting bar pattern is drawn `scale` pixels wide and `maxBarHeight` pixels high.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Zen.Barcode
{
    public static class BarcodeDrawFactory
    {
        /// <summary>Interleaved 2 of 5 without a check digit; an odd count of digits gets a leading zero.</summary>
        public static BarcodeDraw Code25InterleavedWithoutChecksum { get; } =
            new BarcodeDraw(new ITFWriter(), BarcodeFormat.ITF, text => text.Length % 2 == 1 ? "0" + text : text);

        /// <summary>Code 128 (the symbology always carries its modulo-103 check symbol).</summary>
        public static BarcodeDraw Code128WithChecksum { get; } =
            new BarcodeDraw(new Code128Writer(), BarcodeFormat.CODE_128, text => text);
    }

    public class BarcodeDraw
    {
        private readonly OneDimensionalCodeWriter _Writer;
        private readonly BarcodeFormat _Format;
        private readonly Func<string, string> _Prepare;

        internal BarcodeDraw(OneDimensionalCodeWriter writer, BarcodeFormat format, Func<string, string> prepare)
        {
            _Writer = writer;
            _Format = format;
            _Prepare = prepare;
        }

        /// <summary>Draws the bars of the text, black on white, with the symbology's quiet zones.</summary>
        public Image Draw(string text, int maxBarHeight, int scale)
        {
            BitMatrix modules = _Writer.encode(_Prepare(text), _Format, 0, 1);
            int width = modules.Width * scale;
            var bitmap = new Bitmap(width, maxBarHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int x = 0; x < modules.Width; x++)
                {
                    if (modules[x, 0]) { g.FillRectangle(Brushes.Black, x * scale, 0, scale, maxBarHeight); }
                }
            }
            return bitmap;
        }
    }
}
