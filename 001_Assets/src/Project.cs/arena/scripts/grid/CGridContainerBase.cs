/*
 * Base class for grid containers that stores a width and a height fixed at construction.
 */
namespace Game.Arena
{
    public abstract class CGridContainerBase
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        protected CGridContainerBase(int _width, int _height)
        {
            Width = _width;
            Height = _height;
        }
    }
}
