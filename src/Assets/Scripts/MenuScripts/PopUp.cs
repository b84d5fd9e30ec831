/*
 * Message box where Show writes the title and message and then activates this object, and Okay
 * hides it again. Awake publishes the instance through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopUp : MonoBehaviour
{
    #region PopUp Variables
    public Text Title;
    public Text Message;
    public static PopUp Instance;
    #endregion


    #region MonoBehaviour Methods
    void Awake()
    {
        Instance=this;
    }
    #endregion


    public void Show(string title,string message)
    {
        Title.text=title;
        Message.text=message;
        gameObject.SetActive(true);
    }


    public void Okay()
    {
        gameObject.SetActive(false);
    }
}
