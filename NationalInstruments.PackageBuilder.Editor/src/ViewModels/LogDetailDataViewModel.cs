/*
 * Exposes one row of log detail data as a dynamic object whose member names are the owning
 * details' column field names, so a grid can bind to columns known only at run time. The
 * constructor pairs the model's values with ownerDetails.Columns by position, then builds child
 * rows through the factory with the same owner, so the whole tree shares one column set.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class LogDetailDataViewModel : DynamicObject, ILogDetailDataViewModel
	{
		private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
		public IReadOnlyCollection<ILogDetailDataViewModel> Children { get; }
		public bool OnlyShowPathFileNameByDefault { get; }
		public bool IsCollapsedInErrorPaneByDefault { get; }

		public LogDetailDataViewModel(ILogDetailData model, ILogDetailsViewModel ownerDetails, System.Func<ILogDetailData, ILogDetailsViewModel, ILogDetailDataViewModel> logDetailDataViewModelFactory)
		{
			GenerateFields(model, ownerDetails);
			Children = model.Children.Select(x => logDetailDataViewModelFactory(x, ownerDetails)).ToArray();
			OnlyShowPathFileNameByDefault = model.OnlyShowPathFileNameByDefault;
			IsCollapsedInErrorPaneByDefault = model.IsCollapsedInErrorPaneByDefault;
		}

		private void GenerateFields(ILogDetailData model, ILogDetailsViewModel ownerDetails)
		{
			using (var valueEnumerator = model.Values.GetEnumerator())
			{
				// The first MoveNext makes Current the first value; each column then takes the
				// current value and advances. For example, columns A,B and values 1,2 give A=1 and
				// B=2.
				valueEnumerator.MoveNext();
				foreach (var columnName in ownerDetails.Columns.Select(x => x.FieldName))
				{
					AddField(columnName, valueEnumerator.Current);
					valueEnumerator.MoveNext();
				}
			}
		}

		/// <summary>
		/// A repeated field name keeps the later value instead of throwing on Add.
		/// </summary>
		private void AddField(string propertyName, object propertyValue)
		{
			if (_fields.ContainsKey(propertyName))
			{
				_fields[propertyName] = propertyValue;
			}
			else
			{
				_fields.Add(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// An unknown name returns false, so the dynamic lookup fails for it rather than yielding
		/// null.
		/// </summary>
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			if (!_fields.ContainsKey(binder.Name))
			{
				result = null;
				return false;
			}
			var value = _fields[binder.Name];
			result = value;
			return true;
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			// Returns a copied list of names rather than the live key collection.
			return _fields.Keys.ToList();
		}

	}
}
