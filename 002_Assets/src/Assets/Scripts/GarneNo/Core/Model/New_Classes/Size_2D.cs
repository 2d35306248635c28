/*
 * Holds a length and width as raw strings, with no parsing or checks. Both default to the empty
 * string.
 */
using System;
using UnityEngine;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class Size_2D
    {
        //ДЛИНЕ2
        public string Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }
        //ШИРИНЕ2
        public string Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
        private string _length = "";
        private string _width = "";

        public Size_2D() { }

        public Size_2D(string L, string W)
        {
            Set_Size(L, W);
        }
        //ИЗМЕНИТЬ РАЗМЕР
        public void Set_Size(string New_Length, string New_Width)
        {
            // Sets both values together; the two-string constructor also goes through here.
            _length = New_Length;
            _width = New_Width;
        }
    }
}
