/*
 * Holds the element filter's shared strings: file names, the empty-value placeholder, and the keys
 * that name filter fields and look up their captions. It also declares a linked node type for
 * grouping levels and two wrappers that expose a non-generic sequence as IEnumerable<T>.
 * TypedEnumerable gets one underlying enumerator when it is built and passes it to each
 * TypedEnumerator it creates, and that enumerator casts every element to T.
 */
using System;
using System.Collections.Generic;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.ElementsFilter
{
	/// <summary>
	/// Global constants
	/// </summary>
	public class GlobalConstants
	{
		public static string emptyDataString = "<Empty>";
		public static string File_FilterFile = "_elementFilter.xml";
		public static string File_ChosedCats = "_ChoosedCategories.xml";
		public static string Global_AllElements = "All elements";
		public static string Global_Name = "Name";
		public static string Global_Categories = "Categories";
		/// <summary>
		/// Keys from here down serve as ListView row names and are passed to Localization.GetString
		/// to get the display text.
		/// </summary>
		public static string Global_Document = "globalCaptionDocument";
		public static string Global_Functionality = "globalCaptionFunctionality";
		public static string Global_HostFamily = "globalCaptionHostFamily";
		public static string Global_HostType = "globalCaptionHostType";
		public static string Global_Category = "globalCaptionCategory";
		public static string Global_Level = "globalCaptionLevel";
		public static string Global_Family = "globalCaptionFamily";
		public static string Global_Type = "globalCaptionType";
		public static string Global_RoomName = "globalCaptionRoomName";
		public static string Global_RoomNumber = "globalCaptionRoomNumber";
		public static string Global_Department = "globalCaptionDepartment";
		public static string Global_ZoneName = "globalCaptionZoneName";
		public static string Global_SpaceName = "globalCaptionSpaceName";
		public static string Global_SpaceNumber = "globalCaptionSpaceNumber";
		public static string Global_Phase = "globalCaptionPhase";
		public static string Global_Id = "globalCaptionId";
		public static string Global_Mark = "globalCaptionMark";
		public static string Global_HostMark = "globalCaptionHostMark";
		public static string Global_HostID = "globalCaptionHostID";
		public static string Global_SystemType = "globalCaptionSystemType";
		public static string Global_SystemName = "globalCaptionSystemName";
		public static string Global_BID_Phase = "globalCaptionBID_Phase";
		public static string Global_BID_Keynote = "globalCaptionBID_Keynote";
	}

	/// <summary>
	/// Chains grouping levels into a singly linked list through NextLevelInfo, and each node
	/// carries its own filterTypeString.
	/// </summary>
	public class GroupingNodeInfo
	{
		public GroupingNodeInfo NextLevelInfo { get; set; }

		public string filterTypeString { get; set; }
	}

	/// <summary>
	/// Typed IntelliSense-enabled enumerable for non-generic enumerables
	/// </summary>
	/// <typeparam name="T">Type of elements</typeparam>
	public class TypedEnumerable<T> : IEnumerable<T>
	{
		/// <summary>
		/// Every enumerator returned by this object shares this one iterator, so a second pass
		/// continues from where the previous pass stopped unless Reset is called.
		/// </summary>
		System.Collections.IEnumerator iterator;

		/// <summary>
		/// GetEnumerator is called only once, here, so a null argument throws
		/// NullReferenceException at construction.
		/// </summary>
		public TypedEnumerable(System.Collections.IEnumerable enumerable)
		{
			iterator = enumerable.GetEnumerator();
		}

		public TypedEnumerable(System.Collections.IEnumerator iterator)
		{
			this.iterator = iterator;
		}

		public System.Collections.IEnumerator IEnumerable_GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Routes non-generic callers through IEnumerable_GetEnumerator to the typed GetEnumerator,
		/// so both paths return a TypedEnumerator.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return IEnumerable_GetEnumerator();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new TypedEnumerator<T>(iterator);
		}
	}

	/// <summary>
	/// Typed enumerator to support above class
	/// </summary>
	/// <typeparam name="T">Type of Elements.</typeparam>
	public class TypedEnumerator<T> : System.Collections.Generic.IEnumerator<T>
	{
		System.Collections.IEnumerator _iterator;



		public TypedEnumerator(System.Collections.IEnumerator iterator)
		{
			_iterator = iterator;
		}



		public void Reset()
		{
			_iterator.Reset();
		}

		public object IEnumerator_Current
		{
			get { return _iterator.Current; }
		}


		/// <summary>
		/// The untyped Current returns the element without the cast used by the typed Current.
		/// </summary>
		object System.Collections.IEnumerator.Current
		{
			get { return IEnumerator_Current; }
		}

		public bool MoveNext()
		{
			return _iterator.MoveNext();
		}

		public void Dispose()
		{

		}

		public T Current
		{
			get 
			{
				// Casts on every read, so an element that is not a T throws InvalidCastException.
				return (T)_iterator.Current;
			}
		}
	}
}
