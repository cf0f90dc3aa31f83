using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.ExplodeWall
{
    /// <summary>
    /// Builds arrangements in which the non-null entries keep their relative order while moving
    /// into null slots to their right.
    /// </summary>
    public class CombinationGenerator<T>
    {
        public static void Generate(List<T[]> combinations, T[] a, int pos)
        {

            // Add the combination to the list 
            combinations.Add(a);

            // Ends as the index of the last non-null entry within a[0..pos], or -1 if every one is
            // null.
            int first = -1;
            for (int i = 0; i <= pos; i++)
            {
                if (a[i] != null)
                    first = i;

            }

            if (first == pos || first == -1) // The bottom of the recursion 
                return;

            //Permute to find others 
            for (int i = (first + 1); i <= pos; i++)
            {
                // Each swap works on a copy, since the array already added to the list must stay
                // unchanged.
                T[] newArray = Duplicate(a);

                T t = newArray[first];
                newArray[first] = newArray[i];
                newArray[i] = t;

                //If at least one element has been permuted 
                //Then proceed with recursion 
                if (first > 0)
                    Generate(combinations, newArray, (i - 1));
                else
                    combinations.Add(newArray);
            }
        }


        /// <summary>
        /// Shallow copy: reference-type elements are shared with the source array.
        /// </summary>
        public static T[] Duplicate(T[] a)
        {
            T[] newArray = new T[a.Length];
            for (int i = 0; i < a.Length; i++)
                newArray[i] = a[i];

            return newArray;
        }


    }
}
