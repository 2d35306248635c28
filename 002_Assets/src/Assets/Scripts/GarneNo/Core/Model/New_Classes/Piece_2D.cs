/*
 * Base size holder: a Size_2D with string length and width, exposed read-only through Length and
 * Width.
 */
using System;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class Piece_2D
    {
        public Size_2D Size { get; set; }

        /// <summary>
        /// Throws NullReferenceException after the parameterless constructor, since only the
        /// two-string constructor creates Size.
        /// </summary>
        public string Length { get 
            { 
                return Size.Length;
                
            } 
        }

        public string Width
        {
            get
            {
                return Size.Width;

            }
        }

        //конструктор без передачи параметров
        public Piece_2D() { }
        //конструктор с передачей новых размеров
        public Piece_2D(string Piece_Length, string Piece_Width)
        {
            // The strings are stored as given, with no parsing.
            Size = new Size_2D(Piece_Length, Piece_Width);
        }
    }
}
