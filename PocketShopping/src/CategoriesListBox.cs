/*
 * Provides themed list boxes for the shopping pages. ListBoxBase takes its colors from
 * Theme.Current when the control initialises and paints rows so that Shop, Category and Product
 * items whose Selected flag is set get a sky-blue background. It also turns the Right key into a
 * NavigateForward call that subclasses override. CategoriesListBox binds a NotifyList of
 * categories as its data source and rebinds whenever that list raises ListChanged. A click or the
 * Right key on a row stores that row's Category in SelectedCategory and raises CategorySelected,
 * and CurrentShoppingPages listens for that event to open the products page.
 */
using System;
using System.Drawing;
using Fluid.Classes;
using PocketShopping.Templates;
using static PocketShopping.ShoppingList;
using Fluid.Controls;
using System.ComponentModel;
using System.Windows.Forms;

namespace PocketShopping
{
    public class ListBoxBase : FluidListBox
    {
        /// <summary>
        /// Read only in InitControl, so every color used here and in OnPaintItem comes from the
        /// theme current at that moment.
        /// </summary>
        private Theme theme;
        protected object selectedItem;

        protected override void InitControl()
        {
            theme = Theme.Current;
            base.InitControl();

            this.EnableDoubleBuffer = true;            

            this.BackColor = theme.ListBackColor;
            this.ForeColor = theme.ListForeColor;
            
            BorderColor = theme.ListBorderColor;

            this.ScrollBarButtonColor = theme.ScrollbarColor;
            this.ScrollBarButtonBorderColor = theme.ScrollbarBorderColor;
            // Falls back to false when no stored setting exists.
            this.ScrollBarAlwaysVisible = AppSettings.GetValue("ScrollBarAlwaysVisible", false);
        }

        public Theme Theme
        {
            get { return theme; }
        }

        protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
        {
            // Starts from the list box's own selection; a model item's Selected flag can only
            // switch the highlight on, never off.
            bool selected = e.IsSelected;
            // This is the default highlight for rows the list box itself selects. It is replaced
            // by sky blue when the item is a Shop, Category or Product with Selected set, so a row
            // that is not list-selected but whose Shop has Selected true is still painted sky blue
            // with the selected fore color.
            Color backColor = theme.ListSelectedBackColor;
            if (e.Template != null && e.Template.Item != null)
            {
                if (e.Template.Item is Shop)
                {
                    Shop shop = e.Template.Item as Shop;
                    if (shop.Selected)
                    {
                        selected = shop.Selected;
                        backColor = Color.SkyBlue;
                    }
                }
                else if (e.Template.Item is Category)
                {
                    Category cat = e.Template.Item as Category;
                    if (cat.Selected)
                    {
                        selected = cat.Selected;
                        backColor = Color.SkyBlue;
                    }
                }
                else if (e.Template.Item is Product)
                {
                    Product product = e.Template.Item as Product;
                    if (product.Selected)
                    {
                        selected = product.Selected;
                        backColor = Color.SkyBlue;
                    }
                }
            }
            if (selected)
            {                
                e.BackColor = backColor;
                e.ForeColor = theme.ListSelectedForeColor;
            }
            else
            {
                e.BackColor = theme.ListBackColor;
                e.ForeColor = theme.ListForeColor;
            }

            // Group headers get the header color and the stock painting. Other rows paint their
            // background and border first, and then the template is drawn with a transparent back
            // color so it does not paint over that background.
            if (e.Item is GroupHeader)
            {
                e.BackColor = theme.ListHeaderBackColor;
                e.PaintDefault();
                e.Handled = true;
            }
            else if (selected)
            {
                e.BorderColor = e.BorderColor;
                e.PaintHeaderBackground();
                e.PaintDefaultBorder();
                e.BackColor = Color.Transparent;
                e.PaintTemplate();
                e.Handled = true;
            }
            else
            {
                e.BorderColor = e.BorderColor;
                e.PaintHeaderBackground();
                e.PaintDefaultBorder();
                e.BackColor = Color.Transparent;
                e.PaintTemplate();
                e.Handled = true;
            }
            // The base handler is still called after Handled is set to true.
            base.OnPaintItem(e);
            
        }

        public virtual void AddItem()
        {
        }

        /// <summary>
        /// Получает ссылку на панель страниц
        /// </summary>
        public CurrentShoppingPages Pages
        {
            // Walks three parents up; the as cast yields null when that ancestor is not a
            // CurrentShoppingPages.
            get { return Parent.Parent.Parent as CurrentShoppingPages; }
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only keys the base did not consume are considered. Handled takes the result of
            // NavigateForward, so a false result leaves the Right key unhandled.
            if (!e.Handled)
            {
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        e.Handled = NavigateForward();
                        break;
                }
            }
        }

        public virtual bool NavigateForward()
        {
            // The base list has no next page, so it reports that nothing happened.
            return false;
        }
    }

    public class CategoriesListBox : ListBoxBase
    {
        // внутренний шаблон
        CategoryTemplate template;

        // категории, по которым ведется навигация
        NotifyList categories;

        protected override void InitControl()
        {
            base.InitControl();
            // Fixed row height for the category template.
            base.ItemHeight = 32;
            this.template = new CategoryTemplate();
            Template = this.template;
        }

        public void UpdateTemplate()
        {
            if (template != null)
                template.Dispose();
            template = new CategoryTemplate();
            // Carries the current edit mode into the new template so that rebuilding it does not
            // reset the mode.
            template.EditMode = editMode;
            Template = this.template;
        }

        void categories_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Any change to the bound list (add, remove, item change) reassigns the same list as
            // DataSource to refresh the rows.
            DataSource = categories;
        }

        /// <summary>
        /// Категории по которым ведется навигация
        /// </summary>
        public NotifyList Categories
        {
            get { return categories; }
            set
            {
                // Assigning the same instance is ignored. A different list is bound and its
                // ListChanged is subscribed instead of the old one's; null clears the list.
                if (categories != value)
                {
                    if (categories != null)
                        categories.ListChanged -= new ListChangedEventHandler(categories_ListChanged);
                    categories = value;
                    DataSource = value;

                    if (categories != null)
                        categories.ListChanged += new ListChangedEventHandler(categories_ListChanged);
                }
            }
        }

        protected override void OnSelectedIndexChanged(int oldValue, int newValue)
        {
            base.OnSelectedIndexChanged(oldValue, newValue);
        }

        /// <summary>
        /// Шаблон
        /// </summary>
        public CategoryTemplate CategoryTemplate
        {
            get { return Template as CategoryTemplate; }
        }
        
        /// <summary>
        /// A click on a row navigates forward, just like the Right key.
        /// </summary>
        protected override void OnItemClick(int index)
        {
            base.OnItemClick(index);
            NavigateForward();
        }

        public override bool NavigateForward()
        {
            // No list, an empty list or an out-of-range selection means no navigation and a false
            // result.
            if (categories == null || categories.Count == 0 || SelectedItemIndex < 0 || SelectedItemIndex >= categories.Count)
            {
                return false;
            }
            // The row may hold something other than a Category, such as a group header. In that
            // case SelectedCategory becomes null and no event is raised, yet the method still
            // returns true.
            Category category = categories[SelectedItemIndex] as Category;
            SelectedCategory = category;
            if (category != null && CategorySelected != null)
            {
                CategorySelected(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Получает выбранную категорию
        /// </summary>
        public Category SelectedCategory { get; private set; }

        /// <summary>
        /// Событие возникает при выборе категории
        /// </summary>
        public event EventHandler CategorySelected;

        public bool EditMode
        {
            get { return editMode; }
            set
            {
                // Only a real change reaches the template, so setting the same value twice does
                // nothing.
                if (editMode != value)
                {
                    editMode = value;
                    OnEditModeChanged();
                }
            }
        }

        private bool editMode;

        private void OnEditModeChanged()
        {
            template.EditMode = editMode;
        }

        /// <summary>
        /// Feeds the animation value into the template's button stretch and repaints so the new
        /// width is drawn.
        /// </summary>
        private void anim_Scene(object sender, AnimationEventArgs e)
        {
            template.ButtonStretch = e.Value;
            this.Invalidate();
        }
    }
}
