// Stand-in for the game's server, written for this project.
// Accounts and logins: RegisterAccount, Login, AutoLogin, LogOff, ChangeUserInfo, UpdateGrade,
// UpdateProfile / SaveProfile, RegisterDeviceToken and ReportName. Called under the server's lock.
// A login answers what the client reads: name (255), email (253), profile (240), whether to ask
// for a device token (204), and, when auto-login was asked, a token (238) for AutoLogin. A wrong
// password is answered OperationFailed: NetworkShared names no login code for it.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ExitGames.Client.Photon;
using GameRules;
using WBClient;
using WBShared;
using static GameServer.Messages;

namespace GameServer
{
    public class Accounts
    {
        private readonly List<Account> accounts = new List<Account>();

        public Account Find(int id)
        {
            return accounts.FirstOrDefault(account => account.Id == id);
        }

        private Account FindByEmail(string email)
        {
            return accounts.FirstOrDefault(account => string.Equals(account.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsEmail(string email)
        {
            int at = email == null ? -1 : email.IndexOf('@');
            return at > 0 && at < email.Length - 1 && email.IndexOf(' ') < 0;
        }

        public OperationResponse Register(OperationRequest request)
        {
            string name = Read<string>(request, OperationParametersCode.UserAccountName);
            string password = Read<string>(request, OperationParametersCode.UserPassword);
            string email = Read<string>(request, OperationParametersCode.UserEmail);
            if (!IsEmail(email))
                return Answer(request, ReturnCode.RegisterAccountEmailInvalid, OperationParametersCode.UserEmail, email);
            if (FindByEmail(email) != null)
                return Answer(request, ReturnCode.RegisterAccountEmailAlreadyExists, OperationParametersCode.UserEmail, email);
            if (string.IsNullOrEmpty(password))
                return Answer(request, ReturnCode.RegisterAccountPasswordInvalid, OperationParametersCode.UserEmail, email);

            Account account = new Account();
            account.Id = accounts.Count + 1;
            account.Name = string.IsNullOrEmpty(name) ? email.Substring(0, email.IndexOf('@')) : name;
            account.Email = email;
            account.Password = password;
            account.Country = Read(request, OperationParametersCode.UserCountry, 0);
            account.Profile = Read<WBProfile>(request, OperationParametersCode.Profile) ?? new WBProfile(WBProfile.WBProfileType.Network);
            account.Profile.ProfileType = WBProfile.WBProfileType.Network;
            account.Profile.Email = account.Email;
            account.Profile.ProfileName = account.Name;
            account.Profile.Country = account.Country;
            account.Grade = account.Profile.Grade;
            accounts.Add(account);

            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.UserAccountName, account.Name);
            response[(byte)OperationParametersCode.UserEmail] = account.Email;
            return response;
        }

        public OperationResponse LogIn(Session session, OperationRequest request)
        {
            string email = Read<string>(request, OperationParametersCode.UserEmail);
            OperationResponse refusal = Refusal(request, email);
            if (refusal != null)
                return refusal;
            Account account = FindByEmail(email);
            if (account.Password != Read<string>(request, OperationParametersCode.UserPassword))
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.UserEmail, email);
            if (account.Session != null && account.Session != session)
                return Answer(request, ReturnCode.ServerLogInUserAlreadyLogged, OperationParametersCode.UserEmail, email);

            if (Read(request, OperationParametersCode.Autologin, false))
                account.LoginToken = RandomNumberGenerator.GetBytes(32);
            return Logged(session, request, account);
        }

        public OperationResponse AutoLogIn(Session session, OperationRequest request)
        {
            string email = Read<string>(request, OperationParametersCode.UserEmail);
            OperationResponse refusal = Refusal(request, email);
            if (refusal != null)
                return refusal;
            Account account = FindByEmail(email);
            byte[] token = Read<byte[]>(request, OperationParametersCode.EncryptedLogin);
            if (account.LoginToken == null || token == null || !CryptographicOperations.FixedTimeEquals(account.LoginToken, token))
                return Answer(request, ReturnCode.TokenInvalid, OperationParametersCode.UserEmail, email);
            if (account.Session != null && account.Session != session)
                return Answer(request, ReturnCode.ServerLogInUserAlreadyLogged, OperationParametersCode.UserEmail, email);
            return Logged(session, request, account);
        }

        /// <summary>An out-of-date client or an unknown email, else null.</summary>
        private OperationResponse Refusal(OperationRequest request, string email)
        {
            string sent = Read<string>(request, OperationParametersCode.Version);
            Version version;
            if (!Version.TryParse(sent, out version) || version < Version.Parse(WBClientListener.wbclientversion.ToString()))
                return Answer(request, ReturnCode.VersionOutDated, OperationParametersCode.Version, sent);
            if (FindByEmail(email) == null)
                return Answer(request, ReturnCode.ServerLogInEmailUnknown, OperationParametersCode.UserEmail, email);
            return null;
        }

        private OperationResponse Logged(Session session, OperationRequest request, Account account)
        {
            if (session.Account != null && session.Account != account)
                session.Account.Session = null;
            session.Account = account;
            account.Session = session;

            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.UserAccountName, account.Name);
            response[(byte)OperationParametersCode.UserEmail] = account.Email;
            response[(byte)OperationParametersCode.Profile] = account.Profile;
            response[(byte)OperationParametersCode.AskDeviceToken] = account.DeviceToken == null;
            if (account.LoginToken != null && (OperationCode)request.OperationCode == OperationCode.Login && Read(request, OperationParametersCode.Autologin, false))
                response[(byte)OperationParametersCode.EncryptedLogin] = account.LoginToken;
            return response;
        }

        /// <summary>Ends the login of a connection that closed.</summary>
        public void LogOff(Session session)
        {
            if (session.Account != null && session.Account.Session == session)
                session.Account.Session = null;
            session.Account = null;
        }

        public OperationResponse LogOff(Session session, OperationRequest request)
        {
            if (session.Account == null)
                return Answer(request, ReturnCode.OperationFailed);
            LogOff(session);
            return Answer(request, ReturnCode.OperationSuccess);
        }

        /// <summary>
        /// Needs the current password; a new password needs its confirmation. A changed email or
        /// password voids the auto-login token.
        /// </summary>
        public OperationResponse ChangeUserInfo(Session session, OperationRequest request)
        {
            Account account = session.Account;
            if (account == null)
                return Answer(request, ReturnCode.ChangeUserInfoNotLoggedIn);
            if (account.Password != Read<string>(request, OperationParametersCode.UserPassword))
                return Answer(request, ReturnCode.ChangeUserInfoPasswordInvalid);
            string email = Read(request, OperationParametersCode.UserEmail, account.Email);
            Account owner = FindByEmail(email);
            if (owner != null && owner != account)
                return Answer(request, ReturnCode.ChangeUserInfoEmailAlreadyTaken);
            if (!IsEmail(email))
                return Answer(request, ReturnCode.ChangeUserInfoFailUnknown);
            string newPassword = Read<string>(request, OperationParametersCode.UserNewPassword);
            string confirmation = Read<string>(request, OperationParametersCode.UserConfirmPassword);
            if (newPassword != null && confirmation == null)
                return Answer(request, ReturnCode.ChangeUserInfoNoConfirmPassword);
            if (newPassword == null && confirmation != null)
                return Answer(request, ReturnCode.ChangeUserInfoNoNewPassword);
            if (newPassword != confirmation)
                return Answer(request, ReturnCode.ChangeUserInfoNoMatchChangePassword);

            if (newPassword != null || email != account.Email)
                account.LoginToken = null;
            account.Email = email;
            account.Password = newPassword ?? account.Password;
            account.Name = Read(request, OperationParametersCode.UserAccountName, account.Name);
            account.Country = Read(request, OperationParametersCode.UserCountry, account.Country);
            account.Profile.Email = account.Email;
            account.Profile.ProfileName = account.Name;
            account.Profile.Country = account.Country;
            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.UserAccountName, account.Name);
            response[(byte)OperationParametersCode.UserEmail] = account.Email;
            return response;
        }

        public OperationResponse UpdateGrade(Session session, OperationRequest request)
        {
            object grade = request[(byte)OperationParametersCode.UserGrade];
            if (session.Account == null || !(grade is int))
                return Answer(request, ReturnCode.OperationFailed);
            session.Account.Grade = (int)grade;
            session.Account.Profile.Grade = (int)grade;
            return Answer(request, ReturnCode.OperationSuccess);
        }

        /// <summary>
        /// Keeps the profile sent unless the server holds a later save of it (a higher IdSave, saved
        /// from elsewhere) and the save is not forced: that is a SaveConflict answered with the
        /// server's profile (240).
        /// </summary>
        public OperationResponse SaveProfile(Session session, OperationRequest request, bool force)
        {
            Account account = session.Account;
            WBProfile profile = Read<WBProfile>(request, OperationParametersCode.Profile);
            if (account == null || profile == null)
                return Answer(request, ReturnCode.OperationFailed);
            if (!force && profile.IdSave < account.Profile.IdSave)
                return Answer(request, ReturnCode.SaveConflict, OperationParametersCode.Profile, account.Profile);
            profile.ProfileType = WBProfile.WBProfileType.Network;
            profile.Email = account.Email;
            profile.ProfileName = account.Name;
            account.Profile = profile;
            account.Grade = profile.Grade;
            return Answer(request, ReturnCode.OperationSuccess);
        }

        public OperationResponse RegisterDeviceToken(Session session, OperationRequest request)
        {
            byte[] token = Read<byte[]>(request, OperationParametersCode.DeviceToken);
            if (session.Account == null || token == null)
                return Answer(request, ReturnCode.OperationFailed);
            session.Account.DeviceToken = token;
            return Answer(request, ReturnCode.OperationSuccess);
        }

        /// <summary>Counts a report against another player's name.</summary>
        public OperationResponse ReportName(Session session, OperationRequest request)
        {
            string name = Read<string>(request, OperationParametersCode.UserAccountName);
            Account reported = accounts.FirstOrDefault(account => account.Name == name);
            if (session.Account == null || reported == null || reported == session.Account)
                return Answer(request, ReturnCode.OperationFailed);
            reported.Reports++;
            Console.WriteLine(session.Account.Name + " reported the name " + name + " (game " + Read(request, OperationParametersCode.MultiplayerGameId, 0) + ").");
            return Answer(request, ReturnCode.OperationSuccess);
        }
    }
}
