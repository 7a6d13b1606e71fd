/*
 * Names two kinds of view, View and Dialog, valued 0 and 1.
 */
namespace Kit.View
{
    public enum ViewType
    {
        View,
        Dialog
    }
}
