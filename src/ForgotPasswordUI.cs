/*
 * Holds the e-mail from its field, refuses a null or empty one with a red box and a message, and
 * otherwise shows a loader while AuthManager sends the reset request, whose callback reports the
 * result in a popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forgot-password panel: keeps the e-mail from its input field, checks it locally, then asks the
/// backend for a reset through AuthManager and closes itself on success.
/// </summary>
public class ForgotPasswordUI : MonoBehaviour
{
    private string email;

    public Image emailBox;
    public Text errorMsg;

    private void Start()
    {
        errorMsg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scene.Field wires this to the field's end of edit, so email changes only when an edit
    /// finishes, and stays null until the first one.
    /// </summary>
    public void OnEmailEnter(InputField emailfield)
    {
        email = emailfield.text;
    }

    public void OnButtonClick(string type)
    {
        switch (type)
        {
            case "submit":
                if (CheckInputs())
                {
                    UIManager.Instance.ShowLoader("Please wait");
                    AuthManager.Instance.ForgotPassword(email, (bool success, string err) =>
                    {
                        if (success)
                        {
                            UIManager.Instance.ShowOKPopUp("Success", "Password reset link sent to " + email);
                            // Success reuses the close case to hide the panel; the loader is
                            // hidden after either popup.
                            OnButtonClick("close");
                        }
                        else
                        {
                            UIManager.Instance.ShowOKPopUp("Error", err);
                        }
                        UIManager.Instance.HideLoader();
                    });
                }
                break;
            case "close":
                gameObject.SetActive(false);
                break;
        }
    }

    private bool CheckInputs()
    {
        // Earlier error state is cleared first; any non-empty text passes, with no format check.
        errorMsg.gameObject.SetActive(false);
        emailBox.color = Color.white;
        if (!string.IsNullOrEmpty(email))
            return true;

        errorMsg.gameObject.SetActive(true);
        errorMsg.text = "Invalid email";
        emailBox.color = Color.red;
        emailBox.GetComponent<InputField>().ActivateInputField();
        return false;
    }
}
