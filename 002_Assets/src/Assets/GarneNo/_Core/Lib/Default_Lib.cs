/*
 * Builds a default Sk_Library whose values are chosen by switching on a Dimensions_Units value.
 * GetDefault_Lib calls the other methods in turn to fill each property, and Get_Default_Material
 * chains into Get_Default_Sheet_Size, which in turn calls Get_Default_Margins. Every call returns
 * newly built objects or string lists, so no state is shared between calls and editing one result
 * never changes another. Single-value methods start from the MM values and override them for SM,
 * DI and FI, while list methods give MM its own case and return an empty list for any other unit
 * value. All sizes are strings, and FI values use fractions such as "5/32".
 */
using GarneNo.Core.Model;
using System.Collections.Generic;
/*
This class is the building blocks we are going to use to create a default setup 
collection.

This is for a default system, or where no system is setup

These items should be added to the default options collection

THis class should only have methods to aquire default structures
*/
using static System.Math;

namespace GarneNo.Core.Lib
{
    public class Default_Lib
    {
        /// <summary>
        /// Each property receives a new list, so the returned library shares no list with any other
        /// library built here. Materials holds exactly one entry, the default material, whose
        /// edging and grooving lists are separate instances from the library's Edgings and
        /// Groovings.
        /// </summary>
        public Sk_Library GetDefault_Lib(Dimensions_Units units, string CountryCode)
        {
            var new_sk = new Sk_Library();
            //first - add the first items to empty lists
            new_sk.Managers = new List<string>();
            new_sk.Customers = new List<string>();
            new_sk.Waste_Limit = Def_Waste_Limit(units);

            new_sk.Materials = new List<Material_2D>();
            new_sk.Materials.Add(Get_Default_Material(units));
            new_sk.Sheet_Sizes = Default_SheetS(units);
            new_sk.Sheet_Thicknesses = Def_Sheet_Thicknesses(units);
            new_sk.Edgings = Get_Default_Edgings(units);
            new_sk.Edging_Thicknesses = Def_Edging_Thicknesses(units);
            new_sk.Edging_Procs = Def_Edging_Thicknesses(units);

            new_sk.Groovings = Get_Default_Grooving(units);
            new_sk.Groove_Depthes = Def_Groove_Depthes(units);
            new_sk.Groove_Offsets = Def_Groove_Offsets(units);
            new_sk.Groove_Widthes = Def_Groove_Widthes(units);
            return new_sk;
        }

        /// <summary>
        /// Returns the waste limit size: MM and any unit without a case keep the 100 by 100 start
        /// values, SM gives 10 by 10, and DI and FI both give 4 by 4.
        /// </summary>
        private Size_2D Def_Waste_Limit(Dimensions_Units units)
        {
            var length = "100";
            var width = "100";
            switch (units)
            {
                case Dimensions_Units.SM:length = "10"; width = "10";break;
                case Dimensions_Units.DI:length = "4"; width = "4"; break;
                case Dimensions_Units.FI:length = "4"; width = "4"; break;
            }
            return new Size_2D(length,width);
        }


        /// <summary>
        /// Builds one material from the default sheet panel (which carries the default margins), a
        /// per-unit trim string, empty text for the first five arguments, CutAlgoritm.LENGTH, and
        /// new default edging and grooving lists. For example, with MM the trim stays "4" and the
        /// panel is 2750 by 1830; with FI the trim is "5/32" and the panel is 108 by 72.
        /// </summary>
        public Material_2D Get_Default_Material(Dimensions_Units units)
        {
            var panel = Get_Default_Sheet_Size(units);
            var trim = "4";
            switch (units)
            {
                case Dimensions_Units.SM: trim = "0.4"; break;
                case Dimensions_Units.DI: trim = "0.156"; break;
                case Dimensions_Units.FI: trim = "5/32"; break;
            }

            var mat = new Material_2D("","","","","",panel, trim, CutAlgoritm.LENGTH, Get_Default_Edgings(units), Get_Default_Grooving(units));
            return mat;
        }

        /// <summary>
        /// MM and any unit without a case stay at 2750 by 1830, SM gives 275 by 183, and DI and FI
        /// give 108 by 72. Each of these four defaults also appears in the matching Default_SheetS
        /// list.
        /// </summary>
        public Panel_2D Get_Default_Sheet_Size(Dimensions_Units units)
        {
            var length = "2750";var width = "1830";
            switch (units)
            {
                case Dimensions_Units.SM: length = "275"; width = "183"; break;
                case Dimensions_Units.DI: length = "108"; width = "72"; break;
                case Dimensions_Units.FI: length = "108"; width = "72"; break;
            }
            // Margins come from the same unit argument, so the panel size and its margins are
            // always in one unit.
            var panelmargins = Get_Default_Margins(units);
            var panel = new Panel_2D(length,width,panelmargins);
           
            return panel;
        }

        /// <summary>
        /// Returns eleven offered sheet sizes per unit, and the SM entries are the MM entries
        /// divided by ten (2550 by 1605 becomes 255 by 160.5). A unit outside the four cases gets
        /// an empty list.
        /// </summary>
        public List<Size_2D> Default_SheetS(Dimensions_Units units)
        {
            var sizes = new List<Size_2D>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    sizes.Add(new Size_2D("2440", "1220"));
                    sizes.Add(new Size_2D("2440", "1750"));
                    sizes.Add(new Size_2D("2550", "1605"));
                    sizes.Add(new Size_2D("2600", "1800"));
                    sizes.Add(new Size_2D("2750", "1220"));
                    sizes.Add(new Size_2D("2750", "1605"));
                    sizes.Add(new Size_2D("2750", "1750"));
                    sizes.Add(new Size_2D("2750", "1830"));
                    sizes.Add(new Size_2D("2800", "1220"));
                    sizes.Add(new Size_2D("2800", "2070"));
                    sizes.Add(new Size_2D("3210", "2250"));
                    break;
                case Dimensions_Units.SM:
                    sizes.Add(new Size_2D("244", "122"));
                    sizes.Add(new Size_2D("244", "175"));
                    sizes.Add(new Size_2D("255", "160.5"));
                    sizes.Add(new Size_2D("260", "180"));
                    sizes.Add(new Size_2D("275", "122"));
                    sizes.Add(new Size_2D("275", "160.5"));
                    sizes.Add(new Size_2D("275", "175"));
                    sizes.Add(new Size_2D("275", "183"));
                    sizes.Add(new Size_2D("280", "122"));
                    sizes.Add(new Size_2D("280", "207"));
                    sizes.Add(new Size_2D("321", "225"));
                    break;
                case Dimensions_Units.DI:
                    // DI and FI hold the same eleven sizes, and the last entry differs only in
                    // form: "81.5" here and "81 1/2" for FI. Most entries put the shorter side
                    // first, but the last two put the longer side first.
                    sizes.Add(new Size_2D("48", "96"));
                    sizes.Add(new Size_2D("48", "108"));
                    sizes.Add(new Size_2D("48", "120"));
                    sizes.Add(new Size_2D("60", "96"));
                    sizes.Add(new Size_2D("60", "108"));
                    sizes.Add(new Size_2D("60", "120"));
                    sizes.Add(new Size_2D("72", "96"));
                    sizes.Add(new Size_2D("72", "108"));
                    sizes.Add(new Size_2D("72", "120"));
                    sizes.Add(new Size_2D("108", "72"));
                    sizes.Add(new Size_2D("110", "81.5"));
                    break;
                case Dimensions_Units.FI:
                    sizes.Add(new Size_2D("48", "96"));
                    sizes.Add(new Size_2D("48", "108"));
                    sizes.Add(new Size_2D("48", "120"));
                    sizes.Add(new Size_2D("60", "96"));
                    sizes.Add(new Size_2D("60", "108"));
                    sizes.Add(new Size_2D("60", "120"));
                    sizes.Add(new Size_2D("72", "96"));
                    sizes.Add(new Size_2D("72", "108"));
                    sizes.Add(new Size_2D("72", "120"));
                    sizes.Add(new Size_2D("108", "72"));
                    sizes.Add(new Size_2D("110", "81 1/2"));
                    break;
            }
            return sizes;
        }

        /// <summary>
        /// Builds margins from a single trim string: "10" for MM and any unit without a case, "1"
        /// for SM, "0.4" for DI and "1/2" for FI.
        /// </summary>
        public PanelMargins Get_Default_Margins(Dimensions_Units units)
        {
            var trim = "10";
            switch (units)
            {
                case Dimensions_Units.SM: trim = "1"; break;
                case Dimensions_Units.DI: trim = "0.4"; break;
                case Dimensions_Units.FI: trim = "1/2"; break;
            }
            return new PanelMargins(trim);
        }

        /// <summary>
        /// Eight thicknesses per unit in ascending order, and SM is MM divided by ten. DI and FI
        /// give the same values from 1/8 to 1, as decimals (0.125 to 1) and as fractions
        /// respectively. Other units get an empty list.
        /// </summary>
        public List<string> Def_Sheet_Thicknesses(Dimensions_Units units)
        {
            var thicks = new List<string>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    thicks.Add("4");
                    thicks.Add("5");
                    thicks.Add("8");
                    thicks.Add("10");
                    thicks.Add("16");
                    thicks.Add("19");
                    thicks.Add("22");
                    thicks.Add("26");
                    break;
                case Dimensions_Units.SM:
                    thicks.Add("0.4");
                    thicks.Add("0.5");
                    thicks.Add("0.8");
                    thicks.Add("1.0");
                    thicks.Add("1.6");
                    thicks.Add("1.9");
                    thicks.Add("2.2");
                    thicks.Add("2.6");
                    break;
                case Dimensions_Units.DI:
                    thicks.Add("0.125");
                    thicks.Add("0.25");
                    thicks.Add("0.375");
                    thicks.Add("0.5");
                    thicks.Add("0.625");
                    thicks.Add("0.75");
                    thicks.Add("0.875");
                    thicks.Add("1");
                    break;
                case Dimensions_Units.FI:
                    thicks.Add("1/8");
                    thicks.Add("1/4");
                    thicks.Add("3/8");
                    thicks.Add("1/2");
                    thicks.Add("5/8");
                    thicks.Add("3/4");
                    thicks.Add("7/8");
                    thicks.Add("1");
                    break;
            }
            return thicks;
        }

        /// <summary>
        /// Returns two edgings: Edge_1 uses the thicker value and Edge_2 the thinner one, each
        /// named "Edging " plus its thickness, so MM yields "Edging 2" and "Edging 0.4". Both pass
        /// false and "0" as their third and fourth arguments.
        /// </summary>
        public List<EdgeProcessing> Get_Default_Edgings(Dimensions_Units units)
        {
            var edgings = new List<EdgeProcessing>();
            var thickness = "2";
            var thickness2 = "0.4";
            var uni = "Edging";
            switch (units)
            {
                case Dimensions_Units.SM:thickness2 = "0.04"; thickness = "0.2"; break;
                case Dimensions_Units.DI:thickness2 = "0.018"; thickness = "0.08"; break;
                case Dimensions_Units.FI:thickness2 = "0.018"; thickness = "0.08"; break;
            }

            edgings.Add(new EdgeProcessing(uni+" "+thickness,thickness,false,"0",Edging_Marker.Edge_1));
            edgings.Add(new EdgeProcessing(uni + " " + thickness2, thickness2, false, "0", Edging_Marker.Edge_2));

            return edgings;
        }

        /// <summary>
        /// Returns a new edging equal in every argument to the first entry of Get_Default_Edgings
        /// for the same unit. The two methods repeat these values, so a change to one needs the
        /// same change in the other to keep them matching.
        /// </summary>
        public EdgeProcessing Get_Def_Edging(Dimensions_Units units)
        {
            var thickness = "2";
            var uni = "Edging";
            switch (units)
            {
                case Dimensions_Units.SM: thickness = "0.2"; break;
                case Dimensions_Units.DI:  thickness = "0.08"; break;
                case Dimensions_Units.FI:  thickness = "0.08"; break;
            }
            return new EdgeProcessing(uni + " " + thickness, thickness, false, "0", Edging_Marker.Edge_1);
        }

        /// <summary>
        /// MM and SM get four thicknesses each (SM is MM divided by ten), and DI and FI get the
        /// same five decimal values. FI uses decimals here, not fractions, and other units get an
        /// empty list.
        /// </summary>
        public List<string> Def_Edging_Thicknesses(Dimensions_Units units)
        {
            var thicks = new List<string>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    thicks.Add("0.4");
                    thicks.Add("0.5");
                    thicks.Add("1");
                    thicks.Add("2");
                    break;
                case Dimensions_Units.SM:
                    thicks.Add("0.04");
                    thicks.Add("0.05");
                    thicks.Add("0.1");
                    thicks.Add("0.2");
                    break;
                case Dimensions_Units.DI:
                    thicks.Add("0.018");
                    thicks.Add("0.020");
                    thicks.Add("0.040");
                    thicks.Add("0.080");
                    thicks.Add("0.1");
                    break;
                case Dimensions_Units.FI:
                    thicks.Add("0.018");
                    thicks.Add("0.020");
                    thicks.Add("0.040");
                    thicks.Add("0.080");
                    thicks.Add("0.1");
                    break;
            }
            return thicks;
        }

        /// <summary>
        /// Wraps the single default groove in a new list, so the material and the library's
        /// Groovings each get their own list when both call this.
        /// </summary>
        public List<GrooveProcessing> Get_Default_Grooving(Dimensions_Units units)
        {
            var groovings = new List<GrooveProcessing>();
            groovings.Add(Get_Def_Grooving(units));
            return groovings;
        }

        /// <summary>
        /// MM and any unit without a case use thickness 4, offset 15 and width 8, and SM divides
        /// these by ten. DI uses 0.160, 1 and 0.250, while FI uses 3/16, 1 and 1/4. The call passes
        /// width second and thickness third, which is not the order the locals are declared in.
        /// </summary>
        public GrooveProcessing Get_Def_Grooving(Dimensions_Units units)
        {
            var thickness = "4";
            var offset = "15";
            var width = "8";
            switch (units)
            {
                case Dimensions_Units.SM: thickness = "0.4"; offset = "1.5"; width = "0.8"; break;
                case Dimensions_Units.DI: thickness = "0.160";offset = "1";width = "0.250"; break;
                case Dimensions_Units.FI: thickness = "3/16";offset = "1";width = "1/4"; break;
            }
            return new GrooveProcessing("grooving", width, thickness, offset, Grooving_Marker.Groove_1);
        }

        /// <summary>
        /// Four widths per unit in ascending order. SM is MM divided by ten, FI uses fractions, and
        /// other units get an empty list.
        /// </summary>
        public List<string> Def_Groove_Widthes(Dimensions_Units units)
        {
            var thicks = new List<string>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    thicks.Add("4");
                    thicks.Add("5");
                    thicks.Add("6");
                    thicks.Add("10");
                    break;
                case Dimensions_Units.SM:
                    thicks.Add("0.4");
                    thicks.Add("0.5");
                    thicks.Add("0.6");
                    thicks.Add("1");
                    break;
                case Dimensions_Units.DI:
                    thicks.Add("0.175");
                    thicks.Add("0.25");
                    thicks.Add("0.5");
                    thicks.Add("0.75");
                    break;
                case Dimensions_Units.FI:
                    thicks.Add("1/8");
                    thicks.Add("1/4");
                    thicks.Add("1/2");
                    thicks.Add("3/4");
                    break;
            }
            return thicks;
        }

        /// <summary>
        /// MM and SM get four offsets each, and DI and FI get three, with the same values in
        /// decimal and fraction form (0.5 matches 1/2). Other units get an empty list.
        /// </summary>
        public List<string> Def_Groove_Offsets(Dimensions_Units units)
        {
            var thicks = new List<string>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    thicks.Add("8");
                    thicks.Add("10");
                    thicks.Add("15");
                    thicks.Add("20");
                    break;
                case Dimensions_Units.SM:
                    thicks.Add("0.8");
                    thicks.Add("1");
                    thicks.Add("1.5");
                    thicks.Add("2");
                    break;
                case Dimensions_Units.DI:
                    thicks.Add("0.5");
                    thicks.Add("0.75");
                    thicks.Add("1");
                    break;
                case Dimensions_Units.FI:
                    thicks.Add("1/2");
                    thicks.Add("3/4");
                    thicks.Add("1");
                    break;
            }
            return thicks;
        }

        /// <summary>
        /// Four depths per unit. DI and FI hold the same values, 0.25 to 0.75 and 1/4 to 3/4, and
        /// other units get an empty list.
        /// </summary>
        public List<string> Def_Groove_Depthes(Dimensions_Units units)
        {
            var thicks = new List<string>();
            switch (units)
            {
                case Dimensions_Units.MM:
                    thicks.Add("4");
                    thicks.Add("6");
                    thicks.Add("8");
                    thicks.Add("10");
                    break;
                case Dimensions_Units.SM:
                    thicks.Add("0.4");
                    thicks.Add("0.6");
                    thicks.Add("0.8");
                    thicks.Add("1");
                    break;
                case Dimensions_Units.DI:
                    thicks.Add("0.25");
                    thicks.Add("0.375");
                    thicks.Add("0.5");
                    thicks.Add("0.75");
                    break;
                case Dimensions_Units.FI:
                    thicks.Add("1/4");
                    thicks.Add("3/8");
                    thicks.Add("1/2");
                    thicks.Add("3/4");
                    break;
            }
            return thicks;
        }
    }
}
