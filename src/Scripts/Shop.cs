using UnityEngine;

public class Shop : MonoBehaviour
{
    public void Register(Transform tran) { }
    public void OpenShop(int type, int page, bool b, int i) { }
}
