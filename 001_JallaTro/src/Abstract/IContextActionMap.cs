/*
 * Exposes a map action's command together with its text, icon, enabled flag and destructive flag.
 */
using System.Windows.Input;


namespace JallaTro.Abstract
{
	public interface IContextActionMap
    {
		ICommand CmdActionMap { get; }

		string CmdTextMap { get; }

		string CmdIconMap { get; }

        bool CmdEnabledMap { get; }

		bool CmdIsDestructiveMap { get; }
	}
}
