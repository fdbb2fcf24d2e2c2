/*
 * Runs the login and registration screens. OnLogin copies the fields into the Login component on
 * the persistent Manager. LoginResult then either shows an error, or stores the session and member
 * ids and loads AvatarCreatorScene. OnRegister checks the form locally, verifies the referrer with
 * CheckReferrer, and only then sends Register, with waitMsg shown while requests run. Instance is
 * set in Awake so that Manager can open exitMessage on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralvirel;

public class LoginPage : MonoBehaviour {

	public static LoginPage Instance;

	public InputField username;
	public InputField password;

	public Animator toggleAnim;
	/// <summary>
	/// Flipped by OnRememberMe. When true, LoginResult saves the session in PlayerPrefs, where
	/// Manager.CheckForSavedSession finds it on a later start.
	/// </summary>
	public bool rememberMe;

	public GameObject loginPage;

	public GameObject registerPage;

	public InputField reg_Referrer;
	public InputField reg_FirstName;
	public InputField reg_LastName;
	public InputField reg_Email;
	public InputField reg_Password;

    public GameObject waitMsg;
    public GameObject errorMsg;
    public GameObject wrongInfo;
    public Text errorText;

    public GameObject exitMessage;

	void Awake ()
	{
		Instance = this;
	}

	public void OnRememberMe ()
	{
		rememberMe = !rememberMe;

		// Init is set on every press, and On follows the new rememberMe value.
		toggleAnim.SetBool ("Init", true);
		toggleAnim.SetBool ("On", rememberMe);
	}

	public void OnLogin ()
	{
		waitMsg.SetActive (true);

		Login login = Manager.Instance.GetComponent<Login> ();
		login.userName = username.text;
		login.password = password.text;

		login.Execute (LoginResult);
	}

	void LoginResult (Login req)
	{
        waitMsg.SetActive(false);

		// A failed request (req.error) gets a generic message. An error inside the result is shown
		// exactly as received.
		if (!string.IsNullOrEmpty (req.error)) {
            
            errorMsg.SetActive (true);
            errorText.text = "Something went wrong, please try again later";

        } else if (!string.IsNullOrEmpty (req.result.error)) {
			Debug.Log ("Login failed: " + req.result.error);

            errorMsg.SetActive(true);
            errorText.text = req.result.error;

        }else {

			Manager.Instance.sessionID = req.result.sid;

			if (rememberMe) {
				// Stored encoded with Manager.Encrypt; Manager.CheckForSavedSession reverses it
				// with Decrypt.
				PlayerPrefs.SetString ("Session", Manager.Encrypt (Manager.Instance.sessionID));
			}

			Manager.Instance.memberID = req.result.mid;

            Application.LoadLevel("AvatarCreatorScene");
			
		}
	}

	public void OnRegisterButton ()
	{
		loginPage.SetActive (false);
		registerPage.SetActive (true);
	}

	public void OnCancelRegisterButton ()
	{
		loginPage.SetActive (true);
		registerPage.SetActive (false);
	}

	bool ValidateMail (string mail)
	{
		if (string.IsNullOrEmpty (mail) || !mail.Contains ("@") || !mail.Contains (".") || mail.StartsWith ("@") || mail.EndsWith ("@") || mail.EndsWith (".") || mail.StartsWith (".")) {
			return false;
		} else {
			int count = 0;
			for (int i = 0; i < mail.Length; i++) {
				if (mail [i].Equals ('@')) {
					count++;
				}
			}
			
			if (count != 1) {
				return false;
			}
		}
		
		return true;
	}

	public void OnRegister ()
	{
		// Every field must be filled and the email must pass ValidateMail. Otherwise only
		// wrongInfo is shown and no request is sent.
		if (ValidateMail (reg_Email.text) && !string.IsNullOrEmpty (reg_Referrer.text) && !string.IsNullOrEmpty (reg_FirstName.text) && !string.IsNullOrEmpty (reg_LastName.text) && !string.IsNullOrEmpty (reg_Password.text)) {
            waitMsg.SetActive(true);
			
			GetComponent<CheckReferrer> ().Excecute (reg_Referrer.text, (CheckReferrer cr) => {
				if(!string.IsNullOrEmpty(cr.error))
				{
                    waitMsg.SetActive(false);
                    errorMsg.SetActive(true);
                    errorText.text = cr.error;
                }else{
					// An unknown referrer is reported through the exact RefID text Not Found, not
					// through error.
					if(!cr.RefID.Equals("Not Found"))
				    {
                        GetComponent<Register>().Excecute(reg_Referrer.text, reg_Email.text, reg_FirstName.text, reg_LastName.text, reg_Password.text, (Register r) =>
                        {
                            if (string.IsNullOrEmpty(r.error))
                            {
                                // On success, the next scene by build index is loaded and waitMsg
                                // is left on.
                                Application.LoadLevel(Application.loadedLevel + 1);
                            }else{
                                waitMsg.SetActive(false);
                                errorMsg.SetActive(true);
                                errorText.text = r.error;
                            }
                            
                        });

					}else{
                        waitMsg.SetActive(false);
                        errorMsg.SetActive(true);
                        errorText.text = "Referrer Not Found";
					}
				}
				
			});

			
		} else {
            wrongInfo.SetActive(true);
		}
	}

    /// <summary>
    /// Closes both kinds of error panel.
    /// </summary>
    public void ErrorMsgOkay()
    {
        wrongInfo.SetActive(false);
        errorMsg.SetActive(false);
    }

    public void ExitMessageOkay()
    {
        Application.Quit();
    }

    public void ExitMessagecancel()
    {
        exitMessage.SetActive(false);
    }
    
}
