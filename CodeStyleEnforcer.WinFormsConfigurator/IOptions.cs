using System.Windows.Forms;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    /// <summary>
    /// One rule category page of MainForm. The form loads the rule files before it calls LoadData.
    /// </summary>
    public interface IOptions
    {
        Control Control { get; }

        void LoadData();

        void SaveData();

        void LoadDefaultData();
    }
}
