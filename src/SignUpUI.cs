/*
 * Drives a sign-up form. Each input field's callback copies its text into a private string, and
 * the country code comes from a selection list whose callback also fills the code label. On
 * submit, CheckInputs clears every highlight and then marks and focuses the first invalid field.
 * Only when that check passes does it call AuthManager.Register with the name, e-mail and
 * password. A loader stays up until the result callback either closes the form or shows the error.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignUpUI : MonoBehaviour {
    string name;
    string password;
    string email;
    string confirmpassword;
    string countryCode;
    string contact;

    public Image nameBox, passwordBox, emailBox, confirmpasswordBox, countryCodeBox, contactBox;
    public Text errorMsg, countryCodeText, countryCodePlaceholder;
    public Sprite passwordShow, passwordHide;
    public Image passwordContainer;
    public InputField passwordInputField;
    public CountryListManager selectionList;

    void Start () {
        errorMsg.gameObject.SetActive (false);
    }

    public void OnNameEnter (InputField namefield) {
        name = namefield.text;
    }

    public void OnButtonClick (string type) {
        switch (type) {
            case "eye":
                // The current text is saved first so it can be reassigned after the content type
                // changes.
                string text = passwordInputField.text;
                if (passwordInputField.contentType == InputField.ContentType.Password) {
                    passwordInputField.contentType = InputField.ContentType.Standard;
                    // When the password is shown as plain text, the container switches to the hide
                    // sprite, and back to the show sprite when masked.
                    passwordContainer.sprite = passwordHide;
                } else {
                    passwordInputField.contentType = InputField.ContentType.Password;
                    passwordContainer.sprite = passwordShow;
                }
                // Clearing and then restoring the text makes the field redraw what it already
                // holds under the new content type.
                passwordInputField.text = string.Empty;
                passwordInputField.text = text;
                break;
            default:
            break;
        }
    }

    public void OnPasswordEnter (InputField passfield) {
        password = passfield.text;
    }

    public void OnEmailEnter (InputField emailfield) {
        email = emailfield.text;
    }

    /// <summary>
    /// The field's text goes through the same private handler that the country selection list uses
    /// as its callback.
    /// </summary>
    public void OnCountryCodeEnter (InputField field) {
        OnCountryCodeEnter (field.text);
    }

    public void OnCountryCodeClick () {
        Debug.Log ("OnCountryCodeClick ");
        selectionList.ShowSelectionList (Constants.COUNTRY_CODES, OnCountryCodeEnter, true);
    }

    private void OnCountryCodeEnter (string code) {
        countryCodePlaceholder.text = string.Empty;
        // Keeps what follows the first space, without parentheses: "AB (+12)" shows "+12". A code
        // without a space is kept whole.
        countryCodeText.text = code.Substring (code.IndexOf (' ') + 1).Replace ("(", string.Empty).Replace (")", string.Empty);
        // The full selected string is stored, while the label only shows the trimmed part.
        countryCode = code;
        Debug.Log ("code " + code + " " + countryCode);
    }

    public void OnContactEnter (InputField field) {
        contact = field.text;
    }

    public void OnConfirmPasswordEnter (InputField passfield) {
        confirmpassword = passfield.text;
    }

    public void OnClose () {
        gameObject.SetActive (false);
    }

    public void OnSubmit () {
        if (CheckInputs ()) {
            UIManager.Instance.ShowLoader ("Signing up..");
            // Both branches of the callback end by hiding the loader. On success, the form also
            // deactivates itself.
            AuthManager.Instance.Register (name, email, password, (success, err) => {
                if (success) {
                    UIManager.Instance.ShowOKPopUp ("Success", "Account created successfully.", null);
                    OnClose ();
                } else {
                    Debug.Log (err);
                    UIManager.Instance.ShowOKPopUp ("Error", err, null);
                }
                UIManager.Instance.HideLoader ();
            });
        }
    }

    bool CheckInputs () {
        // Every box is reset to white first, so a red highlight from an earlier failed submit does
        // not remain after that field becomes valid.
        errorMsg.gameObject.SetActive (false);
        ValidBox (emailBox, false);
        ValidBox (passwordBox, false);
        ValidBox (confirmpasswordBox, false);
        ValidBox (nameBox, false);
        ValidBox (countryCodeBox, false);
        ValidBox (contactBox, false);

        string error = "Please enter valid ";
        Image img = null;

        // Only the first missing field is reported, in the order name, e-mail, password; then a
        // confirmation that differs from the password. Confirmation, country code and contact are
        // not required.
        if (string.IsNullOrEmpty (name)) {
            img = nameBox;
            error += "name";
        } else if (string.IsNullOrEmpty (email)) {
            img = emailBox;
            error += "email";
        } else if (string.IsNullOrEmpty (password)) {
            img = passwordBox;
            error += "password";
        } else if (!string.IsNullOrEmpty (confirmpassword) && !confirmpassword.Equals (password)) {
            img = confirmpasswordBox;
            error += "confirm password";
        } else {
            return true;
        }

        errorMsg.gameObject.SetActive (true);
        errorMsg.text = error;
        // This is reached only after one of the failing branches has set img to a box.
        ValidBox (img, true);
        return false;
    }

    /// <summary>
    /// Colours the box red and focuses the InputField on the same GameObject when invalid, or white
    /// otherwise. A null box is ignored.
    /// </summary>
    void ValidBox (Image input, bool invalid) {
        if (input != null) {
            input.color = invalid ? Color.red : Color.white;
            InputField f = input.GetComponent<InputField>();
            if (invalid && f != null) {
                f.ActivateInputField();
            }
        }
    }
}
