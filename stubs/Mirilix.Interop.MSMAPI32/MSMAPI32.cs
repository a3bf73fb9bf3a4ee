// Stand-in for Mirilix.Interop.MSMAPI32 (the maker's MAPI interop): not the maker's code. No type of it is called; this file only makes the namespace exist.
namespace Mirilix.Interop.MSMAPI32
{
	internal static class NamespaceHolder
	{
	}
}
