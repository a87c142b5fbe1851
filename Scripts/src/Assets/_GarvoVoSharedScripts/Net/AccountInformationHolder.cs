using System;

/// <summary>
/// The signed-in user's account as the server last reported it.
/// </summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
    public Guid Id { get; set; }
}
