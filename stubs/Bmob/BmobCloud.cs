// Stand-in for the Bmob cloud, the game's server: what HelloBmob needs of it and no more. Sign in by device
// id, read, update and add a row, query a table's rows. Rows are JSON texts kept as files under
// <data folder>/cloud/<table>/<objectId>.json (data folder: GAME_DATA_DIR, else ./gamedata). Each seed row
// shipped in seed/ (the operator's notice) that the folder lacks is copied in; rows already there are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Bmob
{
    public static class BmobCloud
    {
        private static string Folder
        {
            get
            {
                string folder = Path.Combine(Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata"), "cloud");
                string seed = Path.Combine(AppContext.BaseDirectory, "BmobSeed");
                foreach (string file in Directory.GetFiles(seed, "*.json", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(folder, Path.GetRelativePath(seed, file));
                    if (File.Exists(target)) continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                return folder;
            }
        }

        private static string RowFile(string table, string objectId) => Path.Combine(Folder, table, objectId + ".json");

        /// <summary>The user row whose username is the device id, made with a new objectId on first use.</summary>
        public static string SignIn(string deviceId)
        {
            string row = Query("_User").FirstOrDefault(r => (string)JsonNode.Parse(r)["username"] == deviceId);
            if (row != null) return row;
            JsonObject user = new JsonObject { ["username"] = deviceId };
            return Get("_User", Add("_User", user.ToJsonString()));
        }

        /// <summary>The row, or null when there is none.</summary>
        public static string Get(string table, string objectId)
        {
            string file = RowFile(table, objectId);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>Writes the row under the objectId, made when it is not there yet.</summary>
        public static void Update(string table, string objectId, string json)
        {
            JsonObject row = JsonNode.Parse(json).AsObject();
            row["objectId"] = objectId;
            row["updatedAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Directory.CreateDirectory(Path.Combine(Folder, table));
            // The stub writes the whole given row, dropping fields not sent, and makes a missing
            // one, unlike the Bmob cloud, which changes only the sent fields of an existing row.
            File.WriteAllText(RowFile(table, objectId), row.ToJsonString());
        }

        /// <summary>Adds the row with a new objectId, which it returns.</summary>
        public static string Add(string table, string json)
        {
            string objectId = Guid.NewGuid().ToString("N").Substring(0, 10);
            Update(table, objectId, json);
            return objectId;
        }

        public static List<string> Query(string table)
        {
            string folder = Path.Combine(Folder, table);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json").OrderBy(f => f).Select(File.ReadAllText).ToList() : new List<string>();
        }
    }
}
