/*
 * A project file together with the ordered list of code files it contains. The list sits in a
 * private field that is exposed only through an array copy, and items are appended with Add.
 * Equality requires equal base paths and the same items in the same order. Hashing folds in each
 * item in order, so reordering items changes both results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public sealed class LVProject : LVFile, System.IEquatable<LVProject>
	{
		private List<LVCodeFile> _projectItems;

		[DataMember]
		public LVCodeFile[] ProjectItems {
			// Each read builds a new array. Changing the returned array does not change the
			// project; use Add instead.
			get { return _projectItems.ToArray(); }
			// The setter replaces the contents rather than the list, so it depends on
			// _projectItems already existing.
			private set
			{
				_projectItems.Clear();
				_projectItems.AddRange(value);
			}
		}

		public LVProject(string sourcePath, string destinationRelativePath) : this(sourcePath, destinationRelativePath, null)
		{

		}

		public LVProject(string sourcePath, string destinationRelativePath, LVCodeFile[] projectItems) : base(sourcePath, destinationRelativePath)
		{
			Initialize();
			// A null item array leaves the project with an empty list.
			if (projectItems != null)
			{
				_projectItems.AddRange(projectItems);
			}
		}

		/// <summary>
		/// Deserialization does not run the constructors. This hook creates the list before the
		/// ProjectItems setter clears and fills it; without it, the setter would act on a null
		/// field.
		/// </summary>
		[OnDeserializing]
		private void SetValuesOnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		private void Initialize()
		{
			_projectItems = new List<LVCodeFile>();
		}

		public void Add(LVCodeFile codeFile)
		{
			_projectItems.Add(codeFile);
		}

		protected override bool EqualsDerived(object obj)
		{
			LVProject lvProject = obj as LVProject;
			if (!ReferencesOrFieldsAreEqual(lvProject))
			{
				return false;
			}
			return base.EqualsDerived(obj);
		}

		public override bool Equals(object obj)
		{
			return EqualsDerived(obj);
		}

		/// <summary>
		/// As in LVCodeFile, base.Equals reaches the overridden EqualsDerived, so the items are
		/// compared as well as the paths.
		/// </summary>
		public bool Equals(LVProject other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return base.Equals(other);
		}

		private bool ReferencesOrFieldsAreEqual(LVProject other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			if (other is null)
			{
				return false;
			}
			// Different counts end the comparison before any item is checked. For example,
			// projects with 2 and 3 items are unequal right away.
			if (ProjectItems.Length != other.ProjectItems.Length)
			{
				return false;
			}
            for (int i = 0; i < ProjectItems.Length; i++)
			{
				// Items are compared by position using LVCodeFile equality. The same files in a
				// different order therefore make the projects unequal.
				if(!ProjectItems[i].Equals(other.ProjectItems[i]))
                {
					return false;
                }
			}
			return true;
		}

		/// <summary>
		/// Starts from the same seed, folds in the base path hash, then each item hash in list
		/// order. An empty project hashes from the base paths alone.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var result = -2128831035;
				result = (result * 16777619) ^ base.GetHashCode();
                foreach (LVCodeFile item in ProjectItems)
                {
					result = (result * 16777619) ^ item.GetHashCode();
				}
				return result;
			}
		}
	}
}
