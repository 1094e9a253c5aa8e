namespace Neodynamic.WP.Barcode
{
    /// <summary>
    /// One module of the laid-out symbol, in pixels from the bars' top left corner.
    /// </summary>
    internal sealed class BarModule
    {
        private bool _isBlack;

        public BarModule(double x, double y, double width, double height, bool isBlack)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this._isBlack = isBlack;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public bool IsBlack()
        {
            return _isBlack;
        }
    }
}
