/*
 * Keeps a text label showing the current amount of one resource type, seeded from the active
 * session in Awake and then updated from observer messages.
 */
using TMPro;
using UnityEngine;

public class ResourceInfoDisplay : MonoBehaviour, ObserverEngine.ObserverListener 
{
    public TextMeshProUGUI displayText;
    public ResourceHolder.RESOURCE_TYPE rType;

    public void Receive(ObserverEngine.ObserverMessage message)
    {
        // data[0] carries the resource type to match against rType, and data[2] is cast to int for
        // display; data[1] is not read.
        if(message.key == "resource" && (ResourceHolder.RESOURCE_TYPE)message.data[0] == rType)
        {
            displayText.text = ((int)message.data[2]).ToString();
        }
    }
    // Use this for initialization
    void Awake()
    {
        SingletonTemplate<ObserverEngine>.instance.AddListener("resources", this);
        displayText.text = Profile.getInstance().activeSession.resources.GetValue(rType).ToString();
    }
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {

    }
}
