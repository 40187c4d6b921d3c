// Stand-in for DXCore's menu objects (DevExpress.CodeRush.Menus): plain in-memory lists of controls; see README.
using System;
using System.Collections.Generic;
using DevExpress.CodeRush.VSCore;

namespace DevExpress.CodeRush.Menus
{
    public delegate void MenuButtonClickEventHandler(object sender, MenuButtonClickEventArgs ea);

    public class MenuButtonClickEventArgs : EventArgs
    {
        public MenuButtonClickEventArgs(IMenuButton button)
        {
            Button = button;
        }

        public IMenuButton Button { get; }
    }

    public interface IMenuControl
    {
        string Caption { get; set; }
        bool BeginGroup { get; set; }
        void Delete();
    }

    public interface IMenuPopup : IMenuControl
    {
        int Count { get; }
        IMenuControl this[int index] { get; }
        IMenuButton AddButton();
        void MoveTo(int index);
    }

    public interface IMenuButton : IMenuControl
    {
        string Tag { get; set; }
        event MenuButtonClickEventHandler Click;
    }

    public class MenuBarCollection
    {
        private readonly Dictionary<VsCommonBar, MenuBar> m_Bars = new Dictionary<VsCommonBar, MenuBar>();

        // A bar is created empty on first use.
        public MenuBar this[VsCommonBar bar]
        {
            get
            {
                MenuBar menuBar;
                if (!m_Bars.TryGetValue(bar, out menuBar))
                {
                    menuBar = new MenuBar(bar);
                    m_Bars.Add(bar, menuBar);
                }

                return menuBar;
            }
        }
    }

    public class MenuBar
    {
        private readonly List<MenuControl> m_Controls = new List<MenuControl>();

        internal MenuBar(VsCommonBar bar)
        {
            Bar = bar;
        }

        public VsCommonBar Bar { get; }
        public int Count => m_Controls.Count;
        public IMenuControl this[int index] => m_Controls[index];

        public IMenuPopup AddPopup() => MenuControl.Append(m_Controls, new MenuPopup());
        public IMenuButton AddButton() => MenuControl.Append(m_Controls, new MenuButton());
    }

    public abstract class MenuControl : IMenuControl
    {
        private List<MenuControl> m_Owner;

        public string Caption { get; set; }
        public bool BeginGroup { get; set; }

        // Removes the control from the bar or popup holding it; deleting again does nothing.
        public void Delete()
        {
            if (m_Owner != null)
            {
                m_Owner.Remove(this);
                m_Owner = null;
            }
        }

        // Moves the control to the index (clamped) within the bar or popup holding it.
        public void MoveTo(int index)
        {
            if (m_Owner == null)
            {
                throw new InvalidOperationException("The menu control has been deleted.");
            }

            m_Owner.Remove(this);
            m_Owner.Insert(Math.Max(0, Math.Min(index, m_Owner.Count)), this);
        }

        internal static T Append<T>(List<MenuControl> owner, T control) where T : MenuControl
        {
            control.m_Owner = owner;
            owner.Add(control);
            return control;
        }
    }

    public class MenuPopup : MenuControl, IMenuPopup
    {
        private readonly List<MenuControl> m_Controls = new List<MenuControl>();

        public int Count => m_Controls.Count;
        public IMenuControl this[int index] => m_Controls[index];

        public IMenuButton AddButton() => Append(m_Controls, new MenuButton());
    }

    public class MenuButton : MenuControl, IMenuButton
    {
        public string Tag { get; set; }
        public event MenuButtonClickEventHandler Click;

        // What a user's click does.
        public void PerformClick()
        {
            Click?.Invoke(this, new MenuButtonClickEventArgs(this));
        }
    }
}
