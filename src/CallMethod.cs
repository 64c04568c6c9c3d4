using UnityEngine;

public class CallMethod : MonoBehaviour
{
    public GameObject callObject1;
    public GameObject callObject2;

    public void CallToObject1(string method)
    {
        callObject1.SendMessage(method);
    }

    public void CallToObject2(string method)
    {
        callObject2.SendMessage(method);
    }
}
