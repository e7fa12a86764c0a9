/*
 * Login panel logic. Input-field events copy the email and password into fields, and a single
 * button handler dispatches on a string key. That key can open other screens, sign in through the
 * auth singleton, close the panel, or toggle password visibility. A sign-in first runs
 * CheckInputs, which colours the offending box red and shows an error beside it. A valid sign-in
 * shows a loader, then a result popup, and hides the loader in the same callback. The panel closes
 * itself by deactivating its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginUI : MonoBehaviour
{
    /// <summary>
    /// Filled only by OnEmailEnter and OnPasswordEnter, so sign-in uses the last text those events
    /// passed, not a fresh read of the fields.
    /// </summary>
    private string email;
    private string password;

    public Image emailBox;
    public Image passBox;
    public Text emailPlaceholder;
    public Text pasPlaceholder;
    public Text errorMsg;

    public Sprite passwordShow;
    public Sprite passwordHide;
    public Image passwordContainer;
    public InputField passwordInputField;

    private void Start()
    {
        // Starts with the password masked and the error hidden; while the text is masked the eye
        // icon shows the passwordShow sprite.
        errorMsg.gameObject.SetActive(false);
        passwordInputField.contentType = InputField.ContentType.Password;
        passwordContainer.sprite = passwordShow;
    }

    private void Update()
    {
    }

    public void OnEmailEnter(InputField emailfield)
    {
        email = emailfield.text;
    }

    public void OnPasswordEnter(InputField passfield)
    {
        password = passfield.text;
    }

    public void OnButtonClick(string type)
    {
        switch (type)
        {
            case "create":
                // Goes back through the close case, so this panel is hidden before the register
                // screen opens.
                OnButtonClick("close");
                UIManager.Instance.ShowRegisterScreen();
                break;
            case "forgot":
                OnButtonClick("close");
                UIManager.Instance.ShowForgotPasswordScreen();
                break;
            case "login":
                if (CheckInputs())
                {
                    UIManager.Instance.ShowLoader("Signing In. Please wait");
                    // The loader is hidden after either outcome. On success the panel also closes;
                    // on failure it stays open behind the error popup.
                    AuthManager.Instance.SignIn(email, password, (bool success, string err) =>
                    {
                        if (success)
                        {
                            UIManager.Instance.ShowOKPopUp("Success", "Logged in successfully.");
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
            case "fb":
                // The panel closes only when the callback reports done; on false it stays open.
                AuthManager.Instance.FBSignIn((bool done) =>
                {
                    if (done)
                    {
                        OnButtonClick("close");
                    }
                });
                break;
            case "g+":
                AuthManager.Instance.GoogleSignIn();
                break;
            case "close":
                gameObject.SetActive(false);
                break;
            case "eye":
                // Kept because the text is cleared and reassigned below, which sets it again under
                // the new content type.
                string currentText = passwordInputField.text;
                if (passwordInputField.contentType == InputField.ContentType.Password)
                {
                    passwordInputField.contentType = InputField.ContentType.Standard;
                    passwordContainer.sprite = passwordHide;
                }
                else
                {
                    passwordInputField.contentType = InputField.ContentType.Password;
                    passwordContainer.sprite = passwordShow;
                }
                passwordInputField.text = string.Empty;
                passwordInputField.text = currentText;
                break;
        }
    }

    /// <summary>
    /// Resets both boxes to white and hides the error, then checks email before password. With both
    /// empty, only the email box is flagged and the message reads "Invalid email". Returns true at
    /// once when both are non-empty.
    /// </summary>
    private bool CheckInputs()
    {
        ValidBox(emailBox, false);
        ValidBox(passBox, false);
        Image invalidBox;
        string message = "Invalid ";
        errorMsg.gameObject.SetActive(false);

        if (string.IsNullOrEmpty(email))
        {
            invalidBox = emailBox;
            message += "email";
        }
        else if (string.IsNullOrEmpty(password))
        {
            invalidBox = passBox;
            message += "password";
        }
        else
        {
            return true;
        }

        errorMsg.gameObject.SetActive(true);
        errorMsg.text = message;
        // The error label is placed 700 world units to the right of the flagged box, at the box's
        // height.
        errorMsg.transform.position = new Vector3(invalidBox.transform.position.x + 700f, invalidBox.transform.position.y);
        ValidBox(invalidBox, true);
        return false;
    }

    private void ValidBox(Image input, bool invalid)
    {
        if (input != null)
        {
            input.color = invalid ? Color.red : Color.white;
            if (invalid)
            {
                // Focuses the flagged field, which requires an InputField on the same GameObject
                // as the box Image.
                input.GetComponent<InputField>().ActivateInputField();
            }
        }
    }
}
