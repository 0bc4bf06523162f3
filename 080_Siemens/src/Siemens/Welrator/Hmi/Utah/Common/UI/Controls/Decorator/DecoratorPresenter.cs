/*
 * Two interfaces share one method signature for painting a decorator onto a Graphics from a paint
 * description.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator
{
    public interface ICustomDecorator
    {
        void PaintDecorator(System.Drawing.Graphics graphics, DecoratorPaintDescription paintDescription);
    }
    public interface IDecoratorPaint
    {
        void PaintDecorator(System.Drawing.Graphics graphics, DecoratorPaintDescription paintDescription);
    }
}
