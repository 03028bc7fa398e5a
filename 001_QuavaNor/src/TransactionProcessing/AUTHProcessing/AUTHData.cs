/*
 * Holds a user name, password, logon token, token expiry and new password as plain strings that
 * start empty rather than null; three properties carry a Payment attribute pairing "IDT" with
 * operation names and an rmidt path, while the token and its expiry carry none.
 */
namespace QuavaNor.TransactionProcessing.AUTHProcessing
{
  public class AUTHData
  {
    private string _AUTHUserName = "";
    private string _AUTHUserPassword = "";
    private string _AUTHLogonToken = "";
    /// <summary>
    /// Kept as a string, so this class applies no date format or parsing.
    /// </summary>
    private string _AUTHLogonTokenExpiresOn = "";
    private string _AUTHNewPassword = "";

    /// <summary>
    /// The second argument is "SIGNON|CHANGECRED", so the user name is tagged for both operations,
    /// while AUTHNewPassword is tagged for CHANGECRED alone.
    /// </summary>
    [QuavaNor.Common.Payment("IDT", "SIGNON|CHANGECRED", "", "/rmidt:Principal")]
    public string AUTHUserName
    {
      set
      {
        _AUTHUserName = value;
      }
      get
      {
        return _AUTHUserName;
      }
    }

    [QuavaNor.Common.Payment("IDT", "SIGNON|CHANGECRED", "", "/rmidt:Credential/rmidt:Data")]
    public string AUTHUserPassword
    {
      set
      {
        _AUTHUserPassword = value;
      }
      get
      {
        return _AUTHUserPassword;
      }
    }

    public string AUTHLogonToken
    {
      set
      {
        _AUTHLogonToken = value;
      }
      get
      {
        return _AUTHLogonToken;
      }
    }

    public string AUTHLogonTokenExpiresOn
    {
      set
      {
        _AUTHLogonTokenExpiresOn = value;
      }
      get
      {
        return _AUTHLogonTokenExpiresOn;
      }
    }

    [QuavaNor.Common.Payment("IDT", "CHANGECRED", "", "/rmidt:NewCredential")]
    public string AUTHNewPassword
    {
      set
      {
        _AUTHNewPassword = value;
      }
      get
      {
        return _AUTHNewPassword;
      }
    }

    public AUTHData()
    {
    }

  }
}
