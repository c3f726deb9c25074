/*
 * Exposes an edit action's command together with its text, icon, enabled flag and destructive
 * flag.
 */
using System.Windows.Input;


namespace JallaTro.Abstract
{
	public interface IContextActionEdit
    {
		ICommand CmdActionEdit { get; }

		string CmdTextEdit { get; }

		string CmdIconEdit { get; }

        bool CmdEnabledEdit { get; }

		bool CmdIsDestructiveEdit { get; }
	}
}
