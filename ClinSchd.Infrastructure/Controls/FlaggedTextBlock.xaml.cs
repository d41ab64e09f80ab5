using System.Windows;
using System.Windows.Media;

namespace ClinSchd.Infrastructure.Controls
{
    public partial class FlaggedTextBlock
    {
        #region Dependent Properties and Methods

        /// <summary>
        /// Default is unflagged; a change re-arranges and re-renders the block so the corner flag
        /// can appear or vanish.
        /// </summary>
        public static FrameworkPropertyMetadata IsFlaggedPropertyMetadata = new FrameworkPropertyMetadata(
            false,
            FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
            IsFlaggedProperty_PropertyChanged);
        /// <summary>Setting for 'IsFlagged' dependency property.</summary>
        public static readonly DependencyProperty IsFlaggedProperty = DependencyProperty.Register(
            "IsFlagged",
            typeof(bool),
            typeof(FlaggedTextBlock),
            IsFlaggedPropertyMetadata);

        /// <summary>Getter/setter for IsFlagged dependency property.</summary>
        /// <remarks>Mark this property with the attribute [Category("Behavior")]  to enable designer Properties window interogation.</remarks>
        public bool IsFlagged
        {
            get
            {
                return (bool)GetValue(IsFlaggedProperty);
            }
            set
            {
                SetValue(IsFlaggedProperty, value);
            }
        }

        /// <summary>Method to apply IsFlagged property changes on the UI with DependencyProperty support.</summary>
        /// <example>
        /// Defined as part of the Dependency Properies Model as:
        ///    * {YourPropertyName}Property - Expose a DependencyProperty property which external consumers of your object will use to bind to the value.
        ///    * {YourPropertyName} - Expose the 'setter' and 'getter' event handlers which encapsulate the DependencyProperty private properties 'SetValue' and 'GetValue' methods.
        ///    * On{YourPropertyName}Changed - Implementing the 'setter' is the proprety change handler member method. 
        /// </example>
        private static void IsFlaggedProperty_PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for FlaggedTextBlock, so this cast cannot meet
            // another type.
            FlaggedTextBlock myTextBlock = (FlaggedTextBlock)obj;
            // If Value is displayed, replace previus one
            if ((bool)e.OldValue)
                myTextBlock.DrawingVisual = null;
            // Set new Value
            if ((bool)e.NewValue)
                myTextBlock.DrawingVisual = myTextBlock.CreateDrawingVisualFlag();
        }

        #region "FlagBrush"
        /// <summary>Setting for FlagBrush Property parameters.</summary>
        public static FrameworkPropertyMetadata FlagBrushPropertyMetadata = new FrameworkPropertyMetadata(
            Brushes.Red,
            FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
            FlagBrushProperty_PropertyChanged);
        /// <summary>Setting for FlagBrush dependency property.</summary>
        public static readonly DependencyProperty FlagBrushProperty = DependencyProperty.Register(
            "FlagBrush",
            typeof(Brush),
            typeof(FlaggedTextBlock),
            FlagBrushPropertyMetadata);

        /// <summary>
        /// Mark this property with the attribute [Category("Behavior")]  to enable designer Properties window interogation.
        /// </summary>
        public Brush FlagBrush
        {
            get { return (Brush)GetValue(FlagBrushProperty); }
            set { SetValue(FlagBrushProperty, value); }
        }

        private static void FlagBrushProperty_PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // A new brush only needs a redraw while the flag is shown; when unflagged the brush is
            // read again on the next flag.
            FlaggedTextBlock myTextBlock = (FlaggedTextBlock)obj;
            // Change Brush
            if (myTextBlock.IsFlagged)
                myTextBlock.DrawingVisual = myTextBlock.CreateDrawingVisualFlag();
        }
        #endregion

        #endregion

        #region Constructor
        public FlaggedTextBlock()
        {
            // Forces a fresh measure so layout runs and supplies the first render size the flag
            // needs.
            this.InvalidateMeasure();
        }
        #endregion

        #region Render
        private DrawingVisual _drawingVisual;
        /// <summary>
        /// Represents the current rendered DrawingVisual.
        /// </summary>
        public DrawingVisual DrawingVisual
        {
            get
            {
                return _drawingVisual;
            }
            set
            {
                // Remove old if exist
                if (_drawingVisual != null)
                    this.RemoveVisualChild(_drawingVisual);
                _drawingVisual = value;

                // The visual is only added as a child while flagged, keeping the tree in step with
                // VisualChildrenCount.
                if (_drawingVisual != null)
                    if (this.IsFlagged)
                        this.AddVisualChild(_drawingVisual);
            }
        }

        /// <summary>
        /// Returns the number of visual child elements for this element.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                // One extra child is counted only while IsFlagged is true and DrawingVisual has
                // been created.
                return base.VisualChildrenCount + (this.IsFlagged && _drawingVisual != null ? 1 : 0);
            }
        }

        /// <summary>
        /// Overrides System.Windows.Media.Visual.GetVisualChild(System.Int32), and 
        /// returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index"> The zero-based index of the requested child element in the collection.</param>
        /// <returns> The requested child element. This should not return null; if the provided index is out of range, an exception is thrown.</returns>
        protected override Visual GetVisualChild(int index)
        {
            // The flag is always the last child, one past the base children; with IsFlagged true
            // and no visual yet this returns null.
            return index == base.VisualChildrenCount ? DrawingVisual : base.GetVisualChild(index);
        }

        /// <summary>
        /// Create a DrawingVisual
        /// </summary>
        /// <returns> Rendered DrawingVisual </returns>
        private Size _lastSize = Size.Empty;
        /// <summary>
        /// Returns null until the first render size arrives, so a flag set before layout is drawn
        /// only by OnRenderSizeChanged.
        /// </summary>
        DrawingVisual CreateDrawingVisualFlag()
        {
            if (_lastSize.IsEmpty) return null;

            // Create a DrawingVisual that contains a triangle
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                // Create a triangle
                double dBot = _lastSize.Height / 3 * 2;
                // Right triangle in the top-right corner with both legs two thirds of the height;
                // at 30 high and 100 wide the points are (100,0), (100,20) and (80,0).
                PathFigure pthFigure = new PathFigure(
                  new Point(_lastSize.Width, 0),
                  new LineSegment[] {
                    new LineSegment(new Point(_lastSize.Width, dBot), isStroked: true),
                    new LineSegment(new Point(_lastSize.Width - dBot, 0), isStroked: true)
                  }, closed: true);
                PathGeometry pthGeometry = new PathGeometry(new PathFigure[] { pthFigure });

                // Draw the triangle
                dc.DrawGeometry(this.FlagBrush, null, pthGeometry);
            };
            return drawingVisual;
        }

        /// <summary>
        /// Called when the System.Windows.UIElement.RenderSize property changes.
        /// </summary>
        /// <param name="sizeInfo"> Element size information.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Kept so a later IsFlagged or FlagBrush change can draw without waiting for another
            // resize.
            _lastSize = sizeInfo.NewSize;

            // Dropping the old visual first removes it from the tree before a triangle for the new
            // size is built.
            DrawingVisual = null;
            if (this.IsFlagged)
                DrawingVisual = CreateDrawingVisualFlag();
        }
        #endregion
    }
}
