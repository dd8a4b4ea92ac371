/*
 * Adds a bindable SelectedItem dependency property to LongListSelector and keeps it in step with
 * the base selection both ways: a user selection is copied into the property, and a value set on
 * the property is written back to the base selection.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;

namespace AppStudio.Controls
{
    public class LongListSelectorEx : LongListSelector
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(LongListSelectorEx),
            new PropertyMetadata(null, OnSelectedItemChanged));

        public LongListSelectorEx()
        {
            base.SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writing base.SelectedItem back raises SelectionChanged, which sets this property to
            // the value it already holds, so the change callback does not run again.
            SelectedItem = base.SelectedItem;
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LongListSelectorEx llse = (LongListSelectorEx)d;
            llse.SetSelectedItem(e);
        }

        private void SetSelectedItem(DependencyPropertyChangedEventArgs e)
        {
            base.SelectedItem = e.NewValue;
        }
    }
}
