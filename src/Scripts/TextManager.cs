/*
 * Wraps text into lines of a limited character width and reorders it for right-to-left display,
 * reached through a static instance set in Awake. The wrapping walks the input word by word, adds
 * each word with a trailing space, and puts a newline before a word that would overflow. It then
 * passes the whole string through NBidi's logical-to-visual conversion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{   
    public static TextManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake ()
    {
        // Each Awake overwrites the shared instance, so with several components the last one
        // awakened is returned.
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Disabling stops Update calls, but GetPersianTextWithEnter still works through Instance.
        this.enabled = false;
    }
    
    // Update is called once per frame
    void Update ()
    {
    
    }

    private static TextManager _instance = null;


	private string _result;
	private string _temp;
	

	public string GetPersianTextWithEnter (string _in , int _lineLimit)
	{
		_result = _in;
		_temp = string.Empty;
		int index;
		int lineWidth;
		string tempNext = string.Empty;
		lineWidth = 0;

		while (true)  {
			
			
			index = _result.IndexOf(" ");
			int wordLength = (index == -1) ? _result.Length : index;
			// the line's width with this word and the space after it
			lineWidth = (lineWidth + wordLength + 1);

			if (_result.Length == 0)  {
				break;
			}

			// The +1 leaves room for the trailing space. A word longer than the limit stays on the
			// current line. Example, limit 5, "ab cd ef": widths 3, then 6, then 9 > 6 breaks
			// before "ef".
			if (lineWidth > _lineLimit + 1 && wordLength <= _lineLimit)  {
				// The word is not consumed here, so the next pass adds its width again to the
				// fresh line.
				lineWidth = 0;
				_temp += "\n";
			}  else  {
				
				if(index == -1)  {
					_temp += _result.Substring(0, _result.Length);
					_temp += " ";	
					tempNext = string.Empty;
				}  else  {
					_temp += _result.Substring(0, index);
					_temp += " ";
					tempNext = _result.Substring(index+1);
				}

				_result = tempNext;
			}

		}

		_result = _temp;
		_result = NBidi.NBidi.LogicalToVisual(_result);
		return _result;
		
	}

	public void print222(string s){

	}
}
