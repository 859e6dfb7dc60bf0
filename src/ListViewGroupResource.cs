using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

/// <summary>
/// How the list view groups of DeviceMappingForm and MappingEditorForm are stored in their .resx
/// files. Reading one back gives a ListViewGroup made by its constructor: Mono's own
/// deserialization of an empty ListViewGroup leaves out its item collection, and adding such a
/// group to a list view fails.
/// </summary>
[Serializable]
internal sealed class ListViewGroupResource : IObjectReference
{
    public string Name;
    public string Header;

    public object GetRealObject(StreamingContext context)
    {
        return new ListViewGroup(Name, Header);
    }
}
