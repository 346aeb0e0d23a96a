/*
 * Holds a server address in a developer console input field, typed by hand or filled from one of
 * three presets, and passes text edits to a callback supplied through Init.
 */
using System;
using Framework.UI;
using UnityEngine;

public class DevConsoleServerUrl : MonoBehaviour
{
    private const string LocalServerUrl = "localhost:8000";

    private const string DefaultServerUrl =
        "http://qa-server.example/cc2d1d63-6987-421f-ba46-fed45ead6101";

    [SerializeField] private UInputField inputField;
    /// <summary>
    /// Stays null until Init runs; until then OnTextUpdate drops every edit.
    /// </summary>
    private Action<string> OnValueChanged;

    public string CurrentValue
    {
        get { return inputField.Input.text; }
    }
        
    public void Init(string text, Action<string> OnValueChanged)
    {
        inputField.Input.text = text;
        this.OnValueChanged = OnValueChanged;
    }
    public void OnTextUpdate(object obj, string text)
    {
        if (OnValueChanged != null)
        {
            OnValueChanged(text);
        }
    }

    public void OnGameServer()
    {
        inputField.Input.text = DefaultServerUrl;
    }
    
    public void OnLocalServer()
    {
        inputField.Input.text = LocalServerUrl;
    }
    
    /// <summary>
    /// Uses the platform's streaming assets folder path in place of a network address.
    /// </summary>
    public void OnStreamingAssetServer()
    {
        inputField.Input.text = Application.streamingAssetsPath;
    }
}
