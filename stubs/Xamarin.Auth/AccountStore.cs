// Stands in for Xamarin.Auth's AccountStore and Account (the phone's secure account store): the
// accounts are kept in a JSON file, so a stored login survives a restart. The file is
// $ZALVIRA_ACCOUNTS, or else <LocalApplicationData>/Zalvira/accounts.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username)
        {
            Username = username;
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        static readonly string path = Environment.GetEnvironmentVariable("ZALVIRA_ACCOUNTS") is { Length: > 0 } p ? p
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Zalvira", "accounts.json");
        static readonly object gate = new object();

        public static AccountStore Create() => new AccountStore();

        public Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            lock (gate)
            {
                var accounts = Load().GetValueOrDefault(serviceId) ?? new Dictionary<string, Dictionary<string, string>>();
                return Task.FromResult(accounts.Select(a =>
                {
                    var account = new Account(a.Key);
                    foreach (var property in a.Value)
                        account.Properties.Add(property.Key, property.Value);
                    return account;
                }).ToList());
            }
        }

        public Task SaveAsync(Account account, string serviceId) =>
            Change(serviceId, accounts => accounts[account.Username] = new Dictionary<string, string>(account.Properties));

        public Task DeleteAsync(Account account, string serviceId) => Change(serviceId, accounts => accounts.Remove(account.Username));

        static Task Change(string serviceId, Action<Dictionary<string, Dictionary<string, string>>> change)
        {
            lock (gate)
            {
                var services = Load();
                if (!services.TryGetValue(serviceId, out var accounts))
                    services[serviceId] = accounts = new Dictionary<string, Dictionary<string, string>>();
                change(accounts);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // The account properties are written here as readable JSON text, unlike
                // Xamarin.Auth, which keeps them in the platform's protected store (the Keychain
                // on iOS, an encrypted KeyStore on Android).
                File.WriteAllText(path, JsonSerializer.Serialize(services));
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, Dictionary<string, Dictionary<string, string>>> Load() => File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(File.ReadAllText(path))
            : new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
    }
}
