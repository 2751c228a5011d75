/*
 * Adapts one field of a Product to a title and value row: Name picks which field Value reads and
 * writes, and Title is the label. Reading turns the field into text; writing parses and stores it
 * and calls Modify only when the stored value really changes. Name is compared case-sensitively
 * with four fixed strings, and any other Name reads as an empty string and ignores writes.
 */
using System;
using static PocketShopping.ShoppingList;

namespace PocketShopping
{
    public class ProductNameValue : NotifyItemBase
    {
        Product data;
        
        public ProductNameValue(string title, string name, Product data)
        {
            this.Name = name;
            this.data = data;
            this.Title = title;
        }

        public string Title
        { get; set; }
        
        public string Name
        { get; set; }

        public string Value
        {
            get
            {
                if (Name == "Name")
                    return data.Name;
                if (Name == "Description")
                    return data.Description;
                if (Name == "DefaultQty")
                    return data.DefaultQty.ToString();

                if (Name == "UnitType")
                    return data.UnitType;
                return "";
            }
            set //if editable
            {
                // Null or empty input is ignored, so a field cannot be cleared through this
                // setter.
                if (String.IsNullOrEmpty(value))
                    return;
                if (Name == "Name")
                {
                    if (data.Name != value)
                    {
                        data.Name = value;
                        Modify();
                    }
                }
                else if (Name == "Description")
                {
                    if (data.Description != value)
                    {
                        data.Description = value;
                        Modify();
                    }
                }
                else if (Name == "DefaultQty")
                {
                    if (data.DefaultQty != Convert.ToDouble(value))
                    {
                        data.DefaultQty = Convert.ToDouble(value);
                        Modify();
                    }
                }
                else if (Name == "UnitType")
                {
                    if (data.UnitType != value)
                    {
                        data.UnitType = value;
                        Modify();
                    }
                }
            }
        } //value
    } 
}
