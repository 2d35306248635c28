/*
 * Holds one cutting order's descriptive fields and its list of materials, and reports every
 * material added or removed through two delegate fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OldModel
{
    public class Order_2D : MonoBehaviour
    {

        public string Name_of_Order = "";
        public string Manager = "";
        public string Client = "";
        public string Date_if_Order = "";
        public string Date_of_Ready = "";
        public string Info = "";

        public Corners StartCorner;

        public List<Cutting_Material_2D> Materials;

        public delegate void add_Material(Cutting_Material_2D material);
        public delegate void del_Material(int index);

        /// <summary>
        /// Listeners receive the material just appended, or the index just removed from Materials.
        /// </summary>
        public add_Material Material_was_Added;
        public del_Material Material_was_Deleted;

        public Order_2D(Cutting_Material_2D defMaterial)
        {
            Materials = new List<Cutting_Material_2D>();

            // Empty handlers are attached at once, so both delegates are non-null when the default
            // material is added.
            Material_was_Added += new add_Material(zaglushka1);
            Material_was_Deleted += new del_Material(zaglushka2);

            Add_Material(defMaterial);
        }
        public void Add_Material(Cutting_Material_2D material)
        {
            Materials.Add(material);
            Material_was_Added?.Invoke(material);
        }
        public void Del_Material(int index)
        {
            // RemoveAt throws for an index outside the list, and then no notice is sent.
            Materials.RemoveAt(index);
            Material_was_Deleted?.Invoke(index);
        }
        private void zaglushka1(Cutting_Material_2D material)
        {
        }
        private void zaglushka2(int index)
        {
        }

    }




}
