/*
 * Order_2D holds an order's units, its materials and an Order_Info record, and tracks which
 * material is active by index. The index is settled lazily on first read, seeding a default
 * material when the list is empty, and Get_Active_Material reads through that index. Order_Info
 * keeps creation and ready dates as private DateTime values and exposes them as culture-formatted
 * strings, with DateTime.MinValue standing for no date.
 */
using GarneNo.Core.Lib;
using GarneNo.Core.Model;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GarneNo.Core
{
    [Serializable]
    public class Order_2D
    {
        public string Order_ID { get; set; } = "";
        public Dimensions_Units Units { get; set; } = Dimensions_Units.MM;
        public List<Material_2D> Materials;
        /// <summary>
        /// -1 means no material has been chosen yet and triggers the lazy setup in the getter.
        /// </summary>
        int active_material = -1;

        public Order_Info Info { get; set; }

        public int Active_Material_Index
        {
            get
            {
                if (active_material == -1)
                {
                    if (Materials.Count == 0)
                    {
                        Lib.Default_Lib lib = new Lib.Default_Lib();
                        // The default material is built for Units as they are at this first read,
                        // so Units should be set before the index or active material is first
                        // read.
                        Materials.Add(lib.Get_Default_Material(Units));
                    }
                    active_material = 0;
                }
                return active_material;
            }
            set
            {
                // The value is stored unchecked; an out-of-range index makes Get_Active_Material
                // throw, and assigning -1 makes the next read pick index 0 again.
                active_material = value;
            }

        }

        public Order_2D()
        {
            Materials = new List<Material_2D>();
            Info = new Order_Info();
        }

        public Material_2D Get_Active_Material()
        {
            return Materials[Active_Material_Index];
        }
    }

    [Serializable]
    public class Order_Info
    {

        public string Creation_Date
        {
            get
            {
                if (Date_of_Order == DateTime.MinValue)
                {
                    return "";
                }
                else
                {
                    // Formatting uses the current culture, so the same date renders differently on
                    // machines with different regional settings.
                    return Date_of_Order.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // DateTime.Parse also reads with the current culture; text it cannot parse
                        // falls to the catch and clears the date, so the getter then returns "".
                        Date_of_Order = DateTime.Parse(value);
                    }
                    catch
                    {
                        Date_of_Order = DateTime.MinValue;
                    }
                }
                else
                {
                    // Null or empty input clears the date rather than keeping the previous one.
                    Date_of_Order = DateTime.MinValue;
                }
            }
        }

        public string Ready_Date
        {
            get
            {
                if (Date_of_Ready == DateTime.MinValue)
                {
                    return "";
                }
                else
                {
                    return Date_of_Ready.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        Date_of_Ready = DateTime.Parse(value);
                    }
                    catch
                    {
                        Date_of_Ready = DateTime.MinValue;
                    }
                }
                else
                {
                    Date_of_Ready = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Sets both dates directly as DateTime values, skipping string parsing and its culture
        /// dependence.
        /// </summary>
        public void SetDates(DateTime createDT, DateTime readyDT)
        {
            Date_of_Order = createDT;
            Date_of_Ready = readyDT;
        }

        public string Manager { get; set; } = "";
        public string Client { get; set; } = "";
        /// <summary>
        /// DateTime.MinValue is the "unset" sentinel checked by the string getters above.
        /// </summary>
        private DateTime Date_of_Order { get; set; } = DateTime.MinValue;
        private DateTime Date_of_Ready { get; set; } = DateTime.MinValue;
        public string Info { get; set; } = "";
    }
}
