/*
 * Wraps Material_2D for an order, passing null to the base for edging and grooving and keeping the
 * given lists in its own fields instead. These fields hide the base members of the same name, so
 * code reading Edging_List or Grooving_List through a Material_2D reference gets the base members,
 * not these.
 */
using System.Collections.Generic;
using GarneNo.Core;
using GarneNo.Core.Model;

namespace OldModel
{
    // Материал заказа Order_2D: Material_2D с обработками кромки и пазов в единицах приложения (EdgeProcessing, GrooveProcessing без пространства имен)
    public class Cutting_Material_2D : Material_2D
    {
        public new List<EdgeProcessing> Edging_List;
        public new List<GrooveProcessing> Grooving_List;

        public Panel_2D defaultSheet
        {
            get { return SheetSize; }
        }

        public Cutting_Material_2D(string Material_ID, string Material_Name, string Material_Thickness, string Material_Density, string Dens_Units, Panel_2D def_Sheet, Dimensions_Units Units, string Blade_Width, CutAlgoritm Algoritm, List<EdgeProcessing> Edging, List<GrooveProcessing> Grooving)
            : base(Material_ID, Material_Name, Material_Thickness, Material_Density, Dens_Units, def_Sheet, Blade_Width, Algoritm, null, null)
        {
            // The caller's lists are stored by reference, not copied, so later changes to them
            // show up here.
            Edging_List = Edging;
            Grooving_List = Grooving;
        }
    }
}
