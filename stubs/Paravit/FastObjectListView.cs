// Stand-in for ObjectListView's FastObjectListView (the list control the program names Paravit and Welbelix): the same model-object list as ObjectListView here.
namespace Paravit
{
    public class FastObjectListView : ObjectListView
    {
    }
}
