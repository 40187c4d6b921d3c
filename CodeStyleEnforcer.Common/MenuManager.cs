/*
 * ContextMenu wraps a CodeRush popup added to one of Visual Studio's context menu bars; disposing
 * it deletes the popup, after which AddMenuItem and Clear throw ObjectDisposedException.
 * MenuManager keeps one static instance each for the editor, solution and project menus. Each is
 * created on first request and returned again on later requests. Only the editor menu can be
 * removed, and it is the only one placed first.
 */
using System;

using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.VSCore;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
	public class ContextMenu : IDisposable
	{
		private IMenuPopup m_PopupMenu;
		/// <summary>
		/// The popup is added to the bar with a group separator. When topMost is true it moves to
		/// index 0, and the control now at index 1 also starts a group, so a separator divides the
		/// popup from the item that used to be first.
		/// </summary>
		public ContextMenu(string caption, VsCommonBar context, bool topMost)
		{
			MenuBar popupMenuBar = Manager.Menus.Bars[context];
			m_PopupMenu = popupMenuBar.AddPopup();
			m_PopupMenu.Caption = caption;
			m_PopupMenu.BeginGroup = true;

			if (!topMost)
				return;

			m_PopupMenu.MoveTo(0);

			if (popupMenuBar.Count > 1)
			{
				IMenuControl nextMenuControl = popupMenuBar[1];
				nextMenuControl.BeginGroup = true;
			}
		}

		public IMenuButton AddMenuItem(string text, MenuButtonClickEventHandler eventHandler)
		{
			return AddMenuItem(text, null, eventHandler);
		}

		public IMenuButton AddMenuItem(string text, string tag, MenuButtonClickEventHandler eventHandler)
		{
			if (m_PopupMenu == null)
				throw new ObjectDisposedException("Popup menu has been disposed of.");

			IMenuButton mi = m_PopupMenu.AddButton();
			mi.Caption = text;
			// The tag may be null, as the two-argument overload passes.
			mi.Tag = tag;
			mi.Click += eventHandler;

			return mi;
		}

		public void Clear()
		{
			if (m_PopupMenu == null)
				throw new ObjectDisposedException("Popup menu has been disposed of.");

			// Deletes from the last item to the first so that removing an item does not shift the
			// indexes still to be visited.
			for (int i = m_PopupMenu.Count - 1; i >= 0; i--)
				m_PopupMenu[i].Delete();
		}

		#region IDisposable implementation

		void IDisposable.Dispose()
		{
			// Deletes the popup from its bar and nulls the field, which is the state AddMenuItem
			// and Clear check.
			m_PopupMenu.Delete();
			m_PopupMenu = null;
		}

		#endregion
	}

	public static class MenuManager
	{
		private static ContextMenu m_EditorContextMenu;
		private static ContextMenu m_SolutionContextMenu;
		private static ContextMenu m_ProjectContextMenu;

		/// <summary>
		/// Repeated calls return the same instance and add no second popup.
		/// </summary>
		public static ContextMenu AddEditorContextMenu()
		{
			if (m_EditorContextMenu == null)
				m_EditorContextMenu = CreateEditorContextMenu();

			return m_EditorContextMenu;
		}

		/// <summary>
		/// After removal, the next AddEditorContextMenu call builds a fresh popup.
		/// </summary>
		public static void RemoveEditorContextMenu()
		{
			if (m_EditorContextMenu == null)
				return;

			((IDisposable)m_EditorContextMenu).Dispose();
			m_EditorContextMenu = null;
		}

		public static ContextMenu AddSolutionContextMenu()
		{
			if (m_SolutionContextMenu == null)
				m_SolutionContextMenu = CreateSolutionContextMenu();

			return m_SolutionContextMenu;
		}

		public static ContextMenu AddProjectContextMenu()
		{
			if (m_ProjectContextMenu == null)
				m_ProjectContextMenu = CreateProjectContextMenu();

			return m_ProjectContextMenu;
		}

		private static ContextMenu CreateSolutionContextMenu()
		{
			return new ContextMenu("Code Style Enforcer", VsCommonBar.SolutionBrowserContextMenu, false);
		}

		private static ContextMenu CreateProjectContextMenu()
		{
			return new ContextMenu("Code Style Enforcer", VsCommonBar.ProjectBrowserContextMenu, false);
		}

		private static ContextMenu CreateEditorContextMenu()
		{
			return new ContextMenu("Correct CSE Violation", VsCommonBar.TextEditorContextMenu, true);
		}
	}
}
