// Stand-in for DXCore's Visual Studio menu access (DevExpress.CodeRush.VSCore.Manager.Menus): in-memory bars; see README.
using DevExpress.CodeRush.Menus;

namespace DevExpress.CodeRush.VSCore
{
    public enum VsCommonBar
    {
        SolutionBrowserContextMenu,
        ProjectBrowserContextMenu,
        ProjectItemBrowserContextMenu,
        FolderBrowserContextMenu,
        TextEditorContextMenu,
        ToolsMenu
    }

    public static class Manager
    {
        public static MenuService Menus { get; private set; } = new MenuService();

        // Drops every bar and what was added to it (for tests).
        public static void Reset()
        {
            Menus = new MenuService();
        }
    }

    public class MenuService
    {
        public MenuBarCollection Bars { get; } = new MenuBarCollection();
    }
}
