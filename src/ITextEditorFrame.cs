/*
 * Text editor contract: editable text, a read-only focus flag, and change notifications.
 */
using System.ComponentModel;

namespace SolmeTix;

public interface ITextEditorFrame : INotifyPropertyChanged
{
    string Text { get; set; }
    bool Active { get; }
}
