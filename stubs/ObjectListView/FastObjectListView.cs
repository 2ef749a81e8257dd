// Stand-in for ObjectListView's FastObjectListView: the same model-object list as ObjectListView here.
namespace BrightIdeasSoftware
{
    public class FastObjectListView : ObjectListView
    {
    }
}
