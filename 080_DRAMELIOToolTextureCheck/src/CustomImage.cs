/*
 * Holds an image's width and height, both settable after construction.
 */
namespace DRAMELIO.Tool.TextureCheck
{
  public class CustomImage
  {
    public int Width { get; set; }
    public int Height { get; set; }

    /// <summary>
    /// Stores both values unchecked, so zero or negative sizes are accepted.
    /// </summary>
    public CustomImage(int width, int height)
    {
      Width = width;
      Height = height;
    }
  }
}
