/*
 * List box that shows the shops from ListBuilder.Instance.ListBoxShops, drawing each row with a
 * ShopTemplate at item height 32. It listens to the list's ListChanged and rebinds and repaints on
 * every change, and the Shops setter moves that listener to a replacement list. Clicking an item
 * or calling NavigateForward stores the chosen Shop in SelectedShop and raises ShopSelected.
 * EditMode is passed on to the template, and UpdateTemplate swaps in a fresh template that carries
 * the current mode.
 */
using System;
using Fluid.Controls;
using Fluid.Classes;
using static PocketShopping.ShoppingList;
using System.ComponentModel;
using PocketShopping.Templates;

namespace PocketShopping
{
	public class ShopsListBox : ListBoxBase
	{
        ShopTemplate template;
        NotifyList shops;

        protected override void InitControl()
        {
            base.InitControl();
            this.ItemHeight = 32;
            
            //definition of the usertemplate
            template = new PocketShopping.Templates.ShopTemplate();
            this.Template = template;

            // The list comes from a shared singleton, so changes made to it elsewhere also repaint
            // this control.
            shops = ListBuilder.Instance.ListBoxShops;
            shops.ListChanged += new System.ComponentModel.ListChangedEventHandler(shops_ListChanged);
            
            //bind the list of shops to this control
            this.DataSource = shops;
        }

        void shops_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Assigning the same list again makes the control pick up added or removed items
            // before the repaint.
            this.DataSource = shops;
            this.Invalidate();
        }

        public void UpdateTemplate()
        {
            //definition of the usertemplate
            if (template != null)
                template.Dispose();
            template = new PocketShopping.Templates.ShopTemplate();
            // The fresh template is given the current mode, otherwise it would not match what
            // EditMode reports.
            template.EditMode = editMode;
            this.Template = template;
        }

        public NotifyList Shops
        {
            get
            {
                return shops;
            }
            set
            {
                // Assigning the same list again does nothing, so the change handler is not
                // attached twice; a new list takes it over from the old one.
                if (shops != value)
                {
                    // A new delegate instance removes the old handler because delegates compare
                    // equal by target and method.
                    shops.ListChanged -= new System.ComponentModel.ListChangedEventHandler(shops_ListChanged);
                    shops = value;
                    this.DataSource = value;
                    shops.ListChanged += new System.ComponentModel.ListChangedEventHandler(shops_ListChanged);
                }
            }
        }

        protected override void OnSelectedIndexChanged(int oldValue, int newValue)
        {
            base.OnSelectedIndexChanged(oldValue, newValue);
        }

        public ShopTemplate ShopTemplate
        {
            get
            {
                return this.Template as ShopTemplate;
            }
        }

        public event EventHandler ShopSelected;
        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            this.NavigateForward();
        }

        public override bool NavigateForward()
        {
            // With 3 shops, an index of -1 or 3 returns false and raises nothing.
            if (shops.Count == 0 || this.SelectedItemIndex < 0 || this.SelectedItemIndex >= shops.Count)
            {
                return false;
            }
            Shop shop = shops[this.SelectedItemIndex] as Shop;
            // Set before the event so handlers can read it; an item that isn't a Shop sets it to
            // null and raises no event but still returns true.
            SelectedShop = shop;

            if (shop != null)
            {
                if (ShopSelected != null)
                    ShopSelected(this, EventArgs.Empty);
            }

            return true;
        }

        public Shop SelectedShop
        { get; private set; }

        bool editMode;
        public bool EditMode
        {
            get { return editMode; }
            set
            {
                if (editMode != value)
                {
                    editMode = value;
                    OnEditModeChanged();
                }
            }
        }

        private void OnEditModeChanged()
        {
            // Relies on InitControl having created the template.
            template.EditMode = editMode;
        }

        private void anim_Scene(object sender, AnimationEventArgs e)
        {
            // Copies the animation's current value into the template and repaints so each step is
            // drawn.
            template.ButtonStretch = e.Value;
           
            this.Invalidate();
        }
	}
}
