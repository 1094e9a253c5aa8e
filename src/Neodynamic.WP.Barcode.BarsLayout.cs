using System.Collections.Generic;

namespace Neodynamic.WP.Barcode
{
    /// <summary>
    /// The modules and the digit group edges that the caller lays out, in pixels from the bars'
    /// left edge.
    /// </summary>
    internal sealed class BarsLayout
    {
        public BarsLayout()
        {
            this.Bars = new List<BarModule>();
        }

        public List<BarModule> Bars { get; set; }

        public double LeftGroupStart { get; set; }

        public double LeftGroupEnd { get; set; }

        public double RightGroupStart { get; set; }

        public double RightGroupEnd { get; set; }

        public double AddOnStart { get; set; }

        public double AddOnEnd { get; set; }

        public double BarsEnd { get; set; }
    }
}
