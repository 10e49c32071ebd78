// Stand-in for the Facebook SDK's AccessToken: the logged-in user and the permissions granted.
// As the SDK keeps its token on the device, the token is kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
        static AccessToken current;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook_token.txt"); }
        }

        // Reloads when persistentDataPath points somewhere new: line 1 the user id, line 2 the permissions.
        public static AccessToken CurrentAccessToken
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    string[] lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath) : null;
                    current = lines != null && lines.Length == 2 ? new AccessToken(lines[0], lines[1].Split(',').ToList()) : null;
                }
                return current;
            }
            internal set
            {
                current = value;
                loadedFrom = FilePath;
                if (value == null)
                {
                    File.Delete(FilePath);
                }
                else
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllLines(FilePath, new[] { value.UserId, string.Join(",", value.Permissions) });
                }
            }
        }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
        }
    }
}
