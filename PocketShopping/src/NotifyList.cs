using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PocketShopping
{
    /// <summary>
    /// Binding list that raises ModifyChanged whenever its contents change, so views can rebuild
    /// when the user navigates back.
    /// </summary>
    public class NotifyList : BindingList<object>
    {
        private bool modified = false;

        /// <summary>
        /// Получает или устанавливает признак модифицированности
        /// </summary>
        public bool Modified
        {
            get { return modified; }
            set
            {
                modified = value;
                // Only a true value raises ModifyChanged; clearing the flag is silent.
                if (modified)
                    OnModified();
            }
        }

        /// <summary>
        /// Вызывает событие ModifyChanged
        /// </summary>
        private void OnModified()
        {
            if (ModifyChanged != null)
                ModifyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Событие возникает при изменении признака модифицированности
        /// </summary>
        public event EventHandler ModifyChanged;

        /// <summary>
        /// Обработчик события возникающего при изменении списка
        /// </summary>
        /// <param name="e"></param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Base call first, so ListChanged subscribers see the change before ModifyChanged
            // fires.
            base.OnListChanged(e);

            ListChangedType type = e.ListChangedType;
            switch (type)
            {
                case ListChangedType.ItemAdded:

                    // Gives NotifyItemBase items a back-reference so they can mark this list
                    // modified themselves.
                    PrepareItem(this[e.NewIndex]);

                    break;
            }

            // Every change type, including deletions and resets, sets the flag.
            this.Modified = true;
        }

        /// <summary>
        /// Вызывается при добавлении нового элемента в список
        /// </summary>
        /// <param name="item"></param>
        private void PrepareItem(object item)
        {
            NotifyItemBase nib = item as NotifyItemBase;
            if (nib != null)
                nib.List = this;
        }
    }
}
