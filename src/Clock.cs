/*
 * Shows UTC plus two hours as HH:mm, also in edit mode; 23:30 UTC displays as 01:30.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[ExecuteInEditMode]
public class Clock : MonoBehaviour
{
    public Text text;

    void Update()
    {
	    DateTime time = DateTime.UtcNow;
	    time =  time.AddHours(+2);    
	    string curtime ="" + string.Format("{0:00}", time.Hour) +":"+ string.Format("{0:00}", time.Minute);
	    
	    text.text = curtime;
    }
}
