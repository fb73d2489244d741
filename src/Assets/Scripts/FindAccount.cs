/*
 * Shows, on start, 21 characters of the encrypted device identifier in an input field.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindAccount : MonoBehaviour
{
    public InputField input;
    void Start() {
        // Substring(3, 21) throws unless the encrypted string has at least 24 characters.
        string str = EncryptionCode.Encrypt(SystemInfo.deviceUniqueIdentifier).Substring(3, 21);
        input.text = str;
    }
}
