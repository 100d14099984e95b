/*
 * Builds, shuffles and serialises deck seeds made of two-character codes: a lowercase element
 * letter followed by an uppercase class letter. GenerateSeed makes n full sets of the 30
 * element-class pairs and shuffles them. ConvertToString and ConvertToList turn such a list into
 * one string and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckShuffler{
	
	/// <summary>
	/// A shared static list, overwritten on each GenerateSeed call.
	/// </summary>
	static List<string> cards;
	static int numClasses = 5;
	static int numTypes = 6;
	
	public static List<string> GenerateSeed(int n){
		int num = n;
		cards = new List<string>();
		
		// Each copy adds 6 × 5 = 30 codes, so n = 2 gives 60 codes, each appearing twice.
		for(int j = 0; j < num; j++){
			for(int i = 0; i < numTypes; i++)
			{
				string type = TypeString(i);
				for (int k = 0; k < numClasses; k++)
				{
					string cardClass = type+ClassString(k);
					cards.Add(cardClass);
				}
			}
		}
		
		cards = ShuffleList(cards);
		return cards;
		
	}
	
	/// <summary>
	/// The input list is emptied as items move into the new list. Each step draws a uniform index
	/// with Random.Range, whose integer upper bound is exclusive.
	/// </summary>
	public static List<T> ShuffleList<T>(List<T> list){
		List<T> x = new List<T>();
		while(list.Count >0){
			T item;
			int temp = Random.Range(0, list.Count);
			item = list[temp];
			list.Remove(item);
			x.Add(item);
		}
		
		return x;
	}
	public static string ConvertToString(List<string> myStringList)
	{
		string myString = string.Empty;
        for (int i = 0; i < myStringList.Count; i++)
        {
            myString = myString + myStringList[i];
        }

        return myString;
	}

	/// <summary>
	/// The string must have even length, such as one made by ConvertToString from two-character
	/// codes; for example "fWaS" splits into "fW" and "aS".
	/// </summary>
	public static List<string> ConvertToList(string myString)
	{
        List<string> newList = new List<string>();
        for (int i = 0; i < myString.Length; i+= 2)
        {
            string cardClass = string.Empty;
             cardClass = cardClass + myString[i] + myString[i + 1];
            newList.Add(cardClass);
        }
        return newList;
	}

    //helper functions
    private static string TypeString(int i)
    {
        switch (i)
        {
            case 0:
                return "f";

            case 1:
                return "a";

            case 2:
                return "l";

            case 3:
                return "n";

            case 4:
                return "e";

            default:
                return "w";
        }
    }

    private static string ClassString(int k)
    {
        switch (k)
        {
            case 0:
                return "W";
            case 1:
                return "S";
            case 2:
                return "H";
            case 3:
                return "B";
            default:
                return "G";

        }
    }
	
}
