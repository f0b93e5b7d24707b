/*
 * A collection editor for string lists in which each newly added item starts as an empty string.
 */
using System;
using System.ComponentModel.Design;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
	internal class StringListEditor : CollectionEditor
	{
		public StringListEditor(Type type) : base(type)
		{
			ParameterCheck.ValidateNotNull(type, "type");
		}

		protected override object CreateInstance(Type itemType)
		{
			ParameterCheck.ValidateNotNull(itemType, "itemType");
			// A new entry is an empty string rather than an instance created from itemType.
			return string.Empty;
		}
	}
}
