/*
 * Drives the account screens with the player's tap and type commands, then checks error texts, red
 * field highlights, popups and the saved profile against the backend. Steps that go over the
 * network wait in Until before checking the popup; popups are closed with "tap Yes" before the
 * next step. Each test starts a new scene, and most create their account with the base class's
 * SignIn.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sign-up, login, forgot password, Facebook, Google and log out, against the backend replacement.</summary>
public class AccountTests : AppTest
{
    /// <summary>
    /// An Image counts as red when its green channel is below 0.1, so a white box (green 1) reads
    /// false and only a tint with almost no green, such as pure red, reads true.
    /// </summary>
    static bool Red(string box) { return Get<Image>(box).color.g < 0.1f; }

    [Fact]
    public void SignUpChecksNameEmailPasswordInOrderPicksACountryAndCreatesTheAccount()
    {
        Start();
        // Submitting the empty form reports the name first, and each later submit reports the next
        // failing field, so the steps below follow the order name, email, password, confirm.
        Do("tap MenuButton", "tap Menu_login", "tap Login_create", "tap SignUpSubmit");
        Assert.Equal("Please enter valid name", Text("SignUpError"));
        Assert.True(Red("SignUpName"));
        Do("type SignUpName Ann Smith", "tap SignUpSubmit");
        Assert.Equal("Please enter valid email", Text("SignUpError"));
        // Once the name is valid its highlight goes away, even though the form still fails on the
        // email.
        Assert.False(Red("SignUpName"));
        string email = NewEmail();
        Do("type SignUpEmail " + email, "tap SignUpSubmit");
        Assert.Equal("Please enter valid password", Text("SignUpError"));

        // A free-standing InputField stands for a typed country code; passing it straight to
        // OnCountryCodeEnter skips the list, and the label shows the text as typed.
        var typed = new GameObject("TypedCode").AddComponent<InputField>();
        typed.text = "+44";
        Get<SignUpUI>("SignUp").OnCountryCodeEnter(typed);
        Assert.Equal("+44", Text("CountryCodeText"));
        // Picking from the list keeps the whole entry in the private countryCode field, read by
        // reflection below, while the label shows only the code in brackets: "+91" from "IN
        // (+91)". The list closes after the pick.
        Do("tap CountryCode", "tap \"IN (+91)\"");
        Assert.Equal("+91", Text("CountryCodeText"));
        Assert.Equal("IN (+91)", typeof(SignUpUI).GetField("countryCode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<SignUpUI>("SignUp")));
        Assert.False(Shown("CountryList"));

        // "secrte" differs from "secret", so the mismatch is reported on the confirm field, not on
        // the password.
        Do("type SignUpPassword secret", "type SignUpConfirm secrte", "tap SignUpSubmit");
        Assert.Equal("Please enter valid confirm password", Text("SignUpError"));
        Assert.True(Red("SignUpConfirm"));
        Do("type SignUpConfirm secret", "tap SignUpSubmit");
        Until(() => Shown("Popup"));
        Assert.Equal("Account created successfully.", Text("PopupBody"));
        Assert.False(Shown("SignUp"));
        Assert.Equal("Ann Smith", Text("UserName"));
        Assert.Equal(email, User.email);
    }

    [Fact]
    public void LoginChecksItsFieldsAndSignsInOnlyWithTheRightPassword()
    {
        Start();
        string email = SignIn("Bea");
        AuthManager.Instance.LogOut();

        Do("tap MenuButton", "tap Menu_login", "tap Login_login");
        // With both boxes empty only the email error shows; the password is checked only once the
        // email passes.
        Assert.Equal("Invalid email", Text("LoginError"));
        Assert.True(Red("LoginEmail"));
        Do("type LoginEmail " + email, "tap Login_login");
        Assert.Equal("Invalid password", Text("LoginError"));
        Assert.True(Red("LoginPassword"));

        // A wrong password passes the form checks, is refused by the backend as a popup rather
        // than a field error, and leaves nobody signed in.
        Do("type LoginPassword wrong", "tap Login_login");
        Until(() => Shown("Popup"));
        Assert.Equal("Invalid email or password", Text("PopupBody"));
        Assert.False(AuthManager.Instance.IsSignedIn());
        // The email typed earlier stays in its box after the popup closes, so only the password is
        // typed again.
        Do("tap Yes", "type LoginPassword secret", "tap Login_login");
        Until(() => Shown("Popup"));
        Assert.Equal("Logged in successfully.", Text("PopupBody"));
        Assert.False(Shown("Login"));
        Assert.Equal("Bea", Text("UserName"));
        Assert.Equal(email, User.email);
        Assert.False(string.IsNullOrEmpty(User.authId));
    }

    [Fact]
    public void ForgotPasswordChecksTheEmailAndAsksTheBackend()
    {
        Start();
        string email = SignIn("Cy");
        // SignIn leaves the user signed in, so the first Menu_login opens the log-out question;
        // "tap Yes" logs out and the second Menu_login opens the login form.
        Do("tap MenuButton", "tap Menu_login", "tap Yes", "tap Menu_login", "tap Login_forgot", "tap ForgotSubmit");
        Assert.Equal("Invalid email", Text("ForgotError"));
        Assert.True(Red("ForgotEmail"));

        Do("type ForgotEmail nobody@example.com", "tap ForgotSubmit");
        Until(() => Shown("Popup"));
        // An unknown address leaves the forgot form open under the popup; a known one closes it.
        Assert.Equal("No account with this email", Text("PopupBody"));
        Assert.True(Shown("Forgot"));
        Do("tap Yes", "type ForgotEmail " + email, "tap ForgotSubmit");
        Until(() => Shown("Popup"));
        Assert.Equal("Password reset link sent to " + email, Text("PopupBody"));
        Assert.False(Shown("Forgot"));
    }

    [Fact]
    public void FacebookLoginUsesTheAccountSettingOrIsCancelled()
    {
        Start();
        // The base constructor clears FACEBOOK_ACCOUNT, and with no account the tap acts as a
        // cancelled login: the form stays open and nobody is signed in.
        Do("tap MenuButton", "tap Menu_login", "tap Login_fb");
        Assert.True(Shown("Login"));
        Assert.False(AuthManager.Instance.IsSignedIn());

        // Fields of the setting are separated by semicolons; this one has an id and a name but no
        // email, and ends in the message the app gives for code 400.
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb-2;No Mail");
        Do("tap Login_fb");
        Until(() => Shown("Popup"));
        Assert.Equal("Request param error (Generic)", Text("PopupBody"));
        Assert.False(AuthManager.Instance.IsSignedIn());
        Do("tap Yes");

        string email = NewEmail();
        // A full entry is id, name, email and photo URL; the URL points at the backend's file path
        // and is stored as dpCloudPath.
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb-1;Fay Book;" + email + ";" + Backend + "files/fay.png");
        Do("tap Login_fb");
        Until(() => AuthManager.Instance.IsSignedIn());
        Assert.False(Shown("Login"));
        Assert.Equal("Fay Book", Text("UserName"));
        Assert.Equal(email, User.email);
        Assert.Equal(Backend + "files/fay.png", User.dpCloudPath);
        AuthManager.Instance.LogOut();
    }

    [Fact]
    public void GoogleSignInAsksTheNativeSideAndStoresItsAnswer()
    {
        Start();
        Do("tap MenuButton", "tap Menu_login", "tap Login_g+");
        // The sign-in request is seen only as the native call written to the output captured by
        // Start.
        Assert.Contains("currentActivity.googleSignIn()", output.ToString());
        string email = NewEmail();
        // The send command plays the native side's answer: it names the AuthManager object and
        // SignInWithGoogle, then the id, email, the quoted display name and the photo URL.
        Do("send AuthManager SignInWithGoogle g-1 " + email + " \"Gus Google\" " + Backend + "files/gus.png");
        Until(() => AuthManager.Instance.IsSignedIn());
        Assert.Equal("Gus Google", Text("UserName"));
        Assert.Equal(email, User.email);
    }

    [Fact]
    public void LogOutAsksFirstAndYesClearsTheProfile()
    {
        Start();
        SignIn("Dee");
        Do("tap MenuButton", "tap Menu_login");
        Assert.Equal("Are you sure, You want to log out?", Text("PopupBody"));
        // No closes the question and leaves the account signed in.
        Do("tap No");
        Assert.True(AuthManager.Instance.IsSignedIn());
        Do("tap Menu_login", "tap Yes");
        Assert.False(AuthManager.Instance.IsSignedIn());
        Assert.Equal("Click to sign in", Text("UserName"));
        // The picture left after log out is told apart by its width of 64 pixels.
        Assert.Equal(64, Get<RawImage>("Photo").texture.width);
    }
}
