/*
 * Stores a colour as separate A, R, G, B floats plus a label string, and converts it to a
 * UnityEngine Color on demand.
 */
using System;
using UnityEngine;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class SK_Color
    {
        public float A { get; set; }

        public float R { get; set; }

        public float G { get; set; }

        public float B { get; set; }

        public string color { get; set; } = "COLOR";
        /// <summary>
        /// Cache refreshed by every GetColor call, so its white start value is never returned.
        /// </summary>
        private Color unity_color = Color.white;

        public SK_Color()
        {

        }

        public SK_Color(float a, float r, float g, float b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
            // UnityEngine Color takes red, green, blue and alpha in that order, unlike this
            // constructor's alpha-first order.
            unity_color = new Color(r,g,b,a);
        }

        private void set_unity_color() 
        {
            unity_color = new Color(R, G, B, A);
        }

        /// <summary>
        /// Rebuilds the colour from the current properties, so later property changes show up. A
        /// parameterless instance gives (0, 0, 0, 0), which is transparent black.
        /// </summary>
        public Color GetColor()
        {
            set_unity_color();
            return unity_color;
        }
    }
}
