/*
 * Wraps the native plugin's game services. Start records whether they are available.
 * SignInAuthenticate signs in the local user and writes the user details or the error to both the
 * log and a UI text.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;

public class ServicesManager : MonoBehaviour
{
    public bool IsAvailable = false;

    public Text textDebug;

    void Awake()
    {

    }

    void Start()
    {
        IsAvailable = NPBinding.GameServices.IsAvailable();
    }

    void Update()
    {

    }

    public void SignInAuthenticate()
    {
        // The callback receives a success flag and an error. Both branches write to textDebug, so
        // it must be assigned.
        NPBinding.GameServices.LocalUser.Authenticate((_success, _error) => {
            if (_success)
            {
                Debug.Log("Sign-In Successfully");
                Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser.ToString());
                textDebug.text = "Local User Details : " + NPBinding.GameServices.LocalUser.ToString();
            }
            else
            {
                Debug.Log("Sign-In Failed with error " + _error);
                textDebug.text = "Sign-In Failed with error " + _error;
            }
        });

    }
}
