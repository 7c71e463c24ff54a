using UnityEngine;

// One row of the Facebook requests list (FB_RequestsPanel_CS, which removes itself at load in this
// build).
public class FB_GiftRow_CS : MonoBehaviour
{
    protected FB_Request _request;

    public string RequestID { get; protected set; }

    public virtual void SetRow(FB_Request request)
    {
        _request = request;
    }
}
