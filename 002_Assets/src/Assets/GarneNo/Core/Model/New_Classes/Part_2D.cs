/*
 * Holds one part to be cut: its size (through Piece_2D), quantity, whether it may rotate, name,
 * edging, grooving, colour, barcode, and the places where its copies were nested. Nest_Part adds
 * one Cord_2D per placed copy and raises Plased. Get_Part_Coords reads those placements back by
 * index. Clear_Nesting_Info empties both, so a fresh layout can be recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarneNo.Core.Model
{
    [Serializable]
    public class Part_2D : Piece_2D
    {
        public bool editTurn;

        #region [НОВЫЕ СВОЙСТВА]
        //IDЕ2
        public int ID { get; set; } = 0;
        //КОЛВОЕ2
        public int Qty { get; set; } = 0;
        //ПОВОРОТЕ2
        public bool Rotation { get; set; } = false;
        //ИМЯЕ2
        public string Name { get; set; } = "";
        //ДОП_ОБРАБЕ2
        public bool Additional_Processing { get; set; } = false;
        //ЦВЕТЕ2
        public SK_Color Color { get; set; }
        //КРОМКИЕ2
        public GarneNo.Core.Model.Options.Part_Edging Edging = new GarneNo.Core.Model.Options.Part_Edging();
        //ПАЗЫЕ2
        public GarneNo.Core.Model.Options.Part_Grooving Grooving = new GarneNo.Core.Model.Options.Part_Grooving();
        //РАСКРОЕНОЕ2
        public int Plased { get; set; } = 0;
        //ШТРИХ-КДЕ2
        public string BarCode { get; set; } = "";
        //КООРДИНАТЫ2
        private List<Cord_2D> Coords = new List<Cord_2D>();
        #endregion

        #region [ДЛИНА и ШИРИНА деталей]
        /// <summary>
        /// Reads Size, which stays null after the parameterless constructor, so this throws
        /// NullReferenceException until Size is set.
        /// </summary>
        public string Length
        {
            get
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
        #endregion

        public Part_2D() { }

        /// <summary>
        /// Color and BarCode are not set here: Color stays null and BarCode stays empty.
        /// </summary>
        public Part_2D(int Number_in_List, string Part_Length, string Part_Width, int Count, bool Able_to_Rotate, string Name_of_Part, GarneNo.Core.Model.Options.Part_Edging PartEdging, GarneNo.Core.Model.Options.Part_Grooving PartGrooving, bool additional_Processing) : base(Part_Length, Part_Width)
        {
            ID = Number_in_List;
            Qty = Count;
            Rotation = Able_to_Rotate;
            Name = Name_of_Part;
            Additional_Processing = additional_Processing;
            Edging = PartEdging;
            Grooving = PartGrooving;
        }

        //----------------------------------------------------------------------------[КООРДИНАТЫ РАСКЛАДКИ]
        public void Nest_Part(int Sheet, int nList, int X, int Y, bool Turn)
        {
            // The parameters arrive as sheet, nList, X, Y, turn, and are reordered into Cord_2D's
            // own order of x, y, turn, sheet, nList.
            Coords.Add(new Cord_2D(X, Y, Turn, Sheet, nList));
            Plased++;
        }

        public Cord_2D Get_Part_Coords(int index)
        {
            // With two placements stored, index 0 and index 1 return them and index 2 returns
            // null. A negative index reaches the List indexer and throws
            // ArgumentOutOfRangeException.
            if (index < Coords.Count)
            {
                return Coords[index];
            }
            return null;
        }
        //----------------------------------------------------------------------------[//КООРДИНАТЫ РАСКЛАДКИ]
        //----------------------------------------------------------------------------[ОЧИСТКА ИНФОРМАЦИИ О РАСКЛАДКЕ]
        public void Clear_Nesting_Info()
        {
            // Placements and the placed count are reset together, so Get_Part_Coords returns null
            // for any index afterwards.
            Coords.Clear();
            Plased = 0;
        }
    }
}
