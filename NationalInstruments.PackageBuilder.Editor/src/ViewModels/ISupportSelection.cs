/*
 * Selection support for a pane: the current selection, removing selected items with a can-execute
 * check, and a search command with an event that opens the search panel.
 */
using System;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ISupportSelection : INotifyPropertyChanged
    {
        IPaneSelection PaneSelection { get; }

        void RemoveSelectedItems();
        bool CanRemoveSelectedItems();

        void Search();
        event EventHandler OpenSearchPanel;
    }
}
