/*
 * Plain record of a view's name, path and ViewType, with Parent pointing to another ViewInfo so
 * entries can form a chain.
 */
namespace Kit.View
{
    public class ViewInfo
    {
        public string Name;
        public string Path;

        public ViewType Type;

        public ViewInfo Parent;

        public ViewInfo(string name, string path, ViewType type, ViewInfo parent)
        {
            this.Name = name;
            this.Path = path;
            this.Type = type;
            this.Parent = parent;
        }
    }
}
