using UnityEngine;

/// <summary>
/// Static helpers over plain arrays; methods ending in "ed" return an array rather than change the
/// one passed in, though they may hand back the input itself when nothing changes.
/// </summary>
public class bbArrayUtility<T> {
	public bbArrayUtility()  {
	}

	public static T[] Appended( T[] argArray, T argValue )  {
		T[] result = ResizedBy( argArray, 1 );
		result[ result.Length - 1 ] = argValue;
		return result;
	}

	/// <summary>
	/// Returns the input array itself, not a copy, when the same reference is already present.
	/// </summary>
	public static T[] AppendedUniqueReference( T[] argArray, T argReference )  {
		if ( FindFirstReference( argArray, argReference ) >= 0 )  {
			return argArray;
		} else  {
			var list = ResizedBy( argArray, 1 );
			list[ list.Length - 1 ] = argReference;
			return list;
		}
	}

	/// <summary>
	/// Uniqueness uses Object.Equals, so two distinct objects that compare equal count as
	/// duplicates.
	/// </summary>
	public static T[] AppendedUniqueValue( T[] argArray, T argValue )  {
		if ( FindFirstValue( argArray, argValue ) >= 0 )  {
			return argArray;
		} else  {
			var list = ResizedBy( argArray, 1 );
			list[ list.Length - 1 ] = argValue;
			return list;
		}
	}

	public static int CountReferences( T[] argArray, T argReference )  {
		if ( argArray == null )  {
			return 0;
		}
		var iCount = 0;
		for ( int i = 0, n = argArray.Length; i < n; ++i )  {
			if ( System.Object.ReferenceEquals( argArray[ i ], argReference ) )  {
				++iCount;
			}
		}
		return iCount;
	}

	public static int CountValues( T[] argArray, T argValue )  {
		if ( argArray == null )  {
			return 0;
		}
		var iCount = 0;
		for ( int i = 0, n = argArray.Length; i < n; ++i )  {
			if ( System.Object.Equals( argArray[ i ], argValue ) )  {
				++iCount;
			}
		}
		return iCount;
	}

	/// <summary>
	/// Appends argValue after argArray; with an empty or null argValue the input comes back as is,
	/// or an empty array for null input.
	/// </summary>
	public static T[] Joined( T[] argArray, T[] argValue )  {
		if ( argValue == null || argValue.Length == 0 )  {
			return ( argArray != null ? argArray : new T[ 0 ] );
		}
		var aNew = ResizedBy( argArray, argValue.Length );
		var iValue = 0;
		// The appended block starts at the old length, e.g. 3 old and 2 new gives slots 3 and 4.
		for ( int i = aNew.Length - argValue.Length; i < aNew.Length; ++i )  {
			aNew[ i ] = argValue[ iValue++ ];
		}
		return aNew;
	}

	public static T[] ShallowCopy( T[] argArray )  {
		if ( argArray == null )  {
			return new T[ 0 ];
		}
		int iCount;
		var nLength = argArray.Length;
		var aNew = new T[ nLength ];
		for ( iCount = 0; iCount < nLength; ++iCount )  {
			aNew[ iCount ] = argArray[ iCount ];
		}
		return aNew;
	}

	/// <summary>
	/// A negative count is treated as zero, so nothing is deleted rather than anything inserted.
	/// </summary>
	public static T[] Deleted( T[] argArray, int argIndex, int argCount )  {
		return ResizedAt( argArray, argIndex, ( argCount < 0 ? 0 : -argCount ) );
	}

	public static void Fill( T[] argArray, T argValue )  {
		if ( argArray == null )  {
			return;
		}
		for ( int i = 0, n = argArray.Length; i < n; ++i )  {
			argArray[ i ] = argValue;
		}
	}

	public static int FindFirstReference( T[] argArray, T argReference )  {
		if ( argArray == null )  {
			return -1;
		}
		for ( int i = 0, n = argArray.Length; i < n; ++i )  {
			if ( System.Object.ReferenceEquals( argArray[ i ], argReference ) )  {
				return i;
			}
		}
		return -1;
	}

	public static int FindFirstValue( T[] argArray, T argValue )  {
		if ( argArray == null )  {
			return -1;
		}
		for ( int i = 0, n = argArray.Length; i < n; ++i )  {
			if ( System.Object.Equals( argArray[ i ], argValue ) )  {
				return i;
			}
		}
		return -1;
	}

	public static T[] Inserted( T[] argArray, int argIndex, T argValue )  {
		// ResizedAt clamps the index into 0..old length, so the same clamp is repeated here to
		// write into the gap it opened.
		var aNew = ResizedAt( argArray, argIndex, 1 );
		if ( argIndex < 0 )  {
			argIndex = 0;
		}
		if ( argIndex >= aNew.Length )  {
			argIndex = aNew.Length - 1;
		}
		aNew[ argIndex ] = argValue;
		return aNew;
	}

	/**
	* Move item in list from one index to another, moving other items out of the way.
	* @param array
	* @param !from	index of the item to move
	* @param !to	desired index of the item once the move is complete, the index is clamped between 0 and array.Length - 1 (inclusive)
	*
	* NOTE: This code assumes that both from and to are *valid* indexes in the list. This may not be the case and should be checked before calling the function.
	* @returns true if successful, otherwise false
	*/
	public static bool Move( T[] argArray, int argFrom, int argTo )  {
		var iCount = argArray.Length;
		// can't reorder the item out of the list
		if ( argFrom >= iCount || argFrom < 0 )  {
			return false;
		}
		// clamp destination to insert at end
		argTo = Mathf.Clamp( argTo, 0, iCount - 1 );
		// nothing to do
		if ( argFrom == argTo )  {
			return true;
		}
		var m = argArray[ argFrom ];
		if ( argFrom > argTo )  {
			for ( var i = argFrom; i > argTo; --i )  {
				argArray[ i ] = argArray[ i - 1 ];
			}
			argArray[ argTo ] = m;
			return true;
		} else  {
			for ( var i = argFrom; i < argTo; ++i )  {
				argArray[ i ] = argArray[ i + 1 ];
			}
			argArray[ argTo ] = m;
			return true;
		}
	}

	public static T[] RemovedReferences( T[] argArray, T argReference )  {
		var iCount = CountReferences( argArray, argReference );
		// Null input, or every element matching, yields a new empty array.
		if ( argArray == null || iCount >= argArray.Length )  {
			return new T[ 0 ];
		}
		// With no match the input array itself is returned, not a copy.
		if ( iCount < 1 )  {
			return argArray;
		}
		var iArray = argArray.Length;
		var iLength = iArray - iCount;
		var aNew = new T[ iLength ];
		// Starts at -1 because the write below pre-increments.
		iCount = -1;
		for ( var i = 0; i < iArray; ++i )  {
			if ( !System.Object.ReferenceEquals( argArray[ i ], argReference ) )  {
				aNew[ ++iCount ] = argArray[ i ];
			}
		}
		return aNew;
	}

	public static T[] RemovedValues( T[] argArray, T argValue )  {
		var iCount = CountValues( argArray, argValue );
		if ( argArray == null || iCount >= argArray.Length )  {
			return new T[ 0 ];
		}
		if ( iCount < 1 )  {
			return argArray;
		}
		var iArray = argArray.Length;
		var iLength = iArray - iCount;
		var aNew = new T[ iLength ];
		iCount = -1;
		for ( var i = 0; i < iArray; ++i )  {
			if ( !System.Object.Equals( argArray[ i ], argValue ) )  {
				aNew[ ++iCount ] = argArray[ i ];
			}
		}
		return aNew;
	}

	/// Resize the array
	/// Note: Removes elements at the end of the array
	public static T[] Resized( T[] argArray, int argSize )  {
		// Zero or negative sizes give an empty array; growing pads with default(T), shrinking
		// drops the tail.
		if ( argSize < 1 )  {
			return new T[ 0 ];
		}
		if ( argArray == null )  {
			return new T[ argSize ];
		}
		int iCount;
		var iOldSize = argArray.Length;
		var aNew = new T[ argSize ];
		if ( argSize < iOldSize )  {
			iOldSize = argSize;
		}
		for ( iCount = 0; iCount < iOldSize; ++iCount )  {
			aNew[ iCount ] = argArray[ iCount ];
		}
		return aNew;
	}

	/// <summary>
	/// Inserts (positive difference) or removes (negative) elements at argIndex; e.g. length 5,
	/// index 2, difference -2 keeps items 0,1,4 and gives length 3.
	/// </summary>
	public static T[] ResizedAt( T[] argArray, int argIndex, int argDifference )  {
		if ( argArray == null )  {
			// A null array with a positive difference becomes that many default slots.
			return new T[ argDifference > 0 ? argDifference : 0 ];
		}
		if ( argDifference == 0 )  {
			return argArray;
		}

		if ( argIndex < 0 )  {
			argIndex = 0;
		}
		var argOldLength = argArray.Length;
		if ( argIndex > argOldLength )  {
			argIndex = argOldLength;
		}
		// ensure we don't delete more than there are remaining to the right of
		// argIndex
		if ( argDifference < 0 && -argDifference > ( argOldLength - argIndex ) )  {
			// Deleting 10 at index 3 of a length 5 array is trimmed to deleting 2.
			argDifference = -argOldLength + argIndex;
		}
		// new length 
		var iLength = argOldLength + argDifference;
		// if new length is invalid free array and return empty
		if ( iLength <= 0 )  {
			return new T[ 0 ];
		}
		// allocate new array
		var aResized = new T[ iLength ];
		// indexes of copy operations
		var iFromIndex = 0;
		var iToIndex = 0;
		// number of elements to copy
		int iCount;

		// copy all preceding elements untouched
		iCount = argIndex;
		if ( iCount > iLength )  {
			iCount = iLength;
		}
		for ( iFromIndex = 0; iFromIndex < iCount; ++iFromIndex )  {
			aResized[ iFromIndex ] = argArray[ iFromIndex ];
		}

		// if elements are being inserted,
		// move elements after argIndex to the right
		if ( argDifference > 0 )  {
			iToIndex = argIndex + argDifference;
			iFromIndex = argIndex;
			// Elements from argIndex shift right by argDifference; the new gap holds default(T)
			// until the caller fills it.
			iCount = iLength - argIndex - argDifference;
		} else {  // move elements after argIndex to the left
			iToIndex = argIndex;
			iFromIndex = argIndex - argDifference;
			// argDifference is negative here, so this is the count of elements after the removed
			// run.
			iCount = argOldLength - argIndex + argDifference;
		}
		for ( var i = 0; i < iCount; ++i )  {
			aResized[ iToIndex + i ] = argArray[ iFromIndex + i ];
		}
		return aResized;
	}

	/// Resize the array
	/// Note: Removes elements at the end of the array
	public static T[] ResizedBy( T[] argArray, int argDifference )  {
		// Works at the end, so a positive difference appends defaults and a negative one trims the
		// tail.
		return ResizedAt( argArray, ( argArray == null ? 0 : argArray.Length ), argDifference );
	}

	/// Stringify array for debugging purposes
	public static string StringDump( T[] argArray )  {
		return StringDump( argArray, ", " );
	}

	/// Stringify array for debugging purposes
	/// <param name='argSeperator'> divides values </param>
	public static string StringDump( T[] argArray, string argSeperator )  {
		if ( argArray == null )  {
			return "[null]";
		}
		var nLength = argArray.Length;
		var iCount = 0;
		var sRes = "[" + nLength + "]:";
		for ( iCount = 0; iCount < nLength; ++iCount )  {
			// Each element's ToString is called, so a null element throws.
			sRes += ( iCount > 0 ? argSeperator : " " ) + argArray[ iCount ].ToString();
		}
		return sRes;
	}

	/// <summary>
	/// Out of range indexes return false without touching the array; a null array throws.
	/// </summary>
	public static bool Swap( T[] argArray, int argIndexA, int argIndexB )  {
		var iCount = argArray.Length;
		if ( argIndexA >= iCount || argIndexA < 0 || argIndexB >= iCount || argIndexB < 0 )  {
			return false;
		}
		if ( argIndexA == argIndexB )  {
			return true;
		}
		T t = argArray[ argIndexA ];
		argArray[ argIndexA ] = argArray[ argIndexB ];
		argArray[ argIndexB ] = t;
		return true;
	}
}
