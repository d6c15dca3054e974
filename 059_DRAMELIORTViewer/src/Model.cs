/*
 * Collects vertex, texture, normal, face and texture-file lists, and derives the model's vertical
 * extent from the vertex Z values.
 */
namespace DRAMELIO.RT.Viewer
{
    using System.Collections.Generic;
    using System.Linq;

    public class Model
    {
        public List<Vertex> V = new List<Vertex>();
    
        public List<Texture> Vt = new List<Texture>();

        public List<NVector> Vn = new List<NVector>();

        public List<Face> F = new List<Face>();

        public List<TextureFile> TextureFiles = new List<TextureFile>();

        public double MaxHeight
        {
            get 
            {
                // Throws InvalidOperationException when V is empty; MinHeight below behaves the
                // same way.
                return V.Max(t => t.Z);
            }
        }

        public double MinHeight
        {
            get 
            {
                return V.Min(t => t.Z);
            }
        }

        public double Height 
        {
            get
            {
                // Each call scans V twice, so Z values from 2 to 7 give 5.
                return MaxHeight - MinHeight;
            }
        }
    }
}
