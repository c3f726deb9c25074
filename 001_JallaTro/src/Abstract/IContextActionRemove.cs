/*
 * Exposes a remove action's command together with its text, icon, enabled flag and destructive
 * flag.
 */
using System.Windows.Input;


namespace JallaTro.Abstract
{
	public interface IContextActionRemove
    {
		ICommand CmdActionRemove { get; }

		string CmdTextRemove { get; }

		string CmdIconRemove { get; }

        bool CmdEnabledRemove { get; }

		bool CmdIsDestructiveRemove { get; }
	}
}
