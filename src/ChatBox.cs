/*
 * Keeps a scrolling chat log of timestamped lines and shows it in a TextMeshPro text inside a
 * scroll view. SendMessage takes the input text and passes it to RecieveMessage, the same path
 * used for incoming messages. That method stamps the line with a 12-hour time, appends it to the
 * capped list and rebuilds the display through UpdateChat.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class ChatBox : MonoBehaviour
{
    private GameObject textContainer;
    private RectTransform textContainerRect;
    private TMP_InputField inputField;
    private Scrollbar scrollbar;
    private ScrollRect scroller;
    private TMP_Text chatText;

    public static ChatBox script;

    private List<string> chatLog;

    /// <summary>
    /// Sender name used for messages typed locally; SendMessage passes it to RecieveMessage.
    /// </summary>
    public string sender = "SERVER";
    // Use this for initialization
    void Start ()
    {
        script = this;

        chatLog = new List<string>();

        textContainer = transform.Find("TextLogScroller/Text Container").gameObject;
        textContainerRect = textContainer.GetComponent<RectTransform>();
        inputField = transform.Find("Input").gameObject.GetComponent<TMP_InputField>();
        scrollbar = transform.Find("TextLogScrollbar").gameObject.GetComponent<Scrollbar>();
        scroller = transform.Find("TextLogScroller").gameObject.GetComponent<ScrollRect>();

        chatText = transform.Find("TextLogScroller/Text Container").gameObject.GetComponent<TMP_Text>();
    }

    public void ToggleVisible()
    {
        // The text container's current state decides the new state for all four parts, so any part
        // that differs is forced to match it.
        bool toggle = !textContainer.activeSelf;

        textContainer.SetActive(toggle);
        inputField.gameObject.SetActive(toggle);
        scrollbar.gameObject.SetActive(toggle);
        scroller.gameObject.SetActive(toggle);
    }   

    public void SendMessage()
    {
        string message = inputField.text;
        inputField.text = string.Empty;
        RecieveMessage(message, sender);
    }

    //will be the receiever end of the system
    public void RecieveMessage(string message, string sender)
    {
        // chatLog is created in Start, so a message arriving before then is not logged.
        if (chatLog != null)
        {
            
            // Converts to 12-hour form without AM or PM: hour 13 becomes 1, 0 becomes 12 and 12
            // stays 12. Minutes are zero-padded, so 13:05 gives "(1:05) [SERVER]: hi".
            int hourint = DateTime.Now.Hour;
            if (hourint > 12)
                hourint = hourint - 12;
            if (hourint == 0)
                hourint = 12;
            int minint = DateTime.Now.Minute;
            string minute = "" + minint;
            if(minint < 10)
                minute = "0" + minute;

            chatLog.Add("(" + hourint + ":" + minute + ") [" + sender + "]: " + message + "\n");

            // Checked after the add, so the list holds at most 99 lines, and the oldest line is
            // dropped first.
            if (chatLog.Count >= 100)
            {
                chatLog.RemoveAt(0);
            }

            UpdateChat();
        }
    }

    public void UpdateChat()
    {
        // Rebuilds the whole text on each call and sets the container's height to the text's
        // preferred height, so the scroll view's content size matches the log.
        string logString = string.Empty;
        for (int i = 0; i < chatLog.Count; i++)
        {
            logString += chatLog[i];
        }
        chatText.text = logString;
        textContainerRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, chatText.preferredHeight);
    }
}
