/*
 * Supplies child rows to the DevExpress grid by returning Children for LogDetailDataViewModel
 * items and null for any other item.
 */
using System.Collections;
using DevExpress.Xpf.Grid;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class LogEntryDetailsChildNodeSelector : IChildNodesSelector
	{
		public IEnumerable SelectChildren(object item)
		{
			return (item as LogDetailDataViewModel)?.Children;
		}
	}
}
