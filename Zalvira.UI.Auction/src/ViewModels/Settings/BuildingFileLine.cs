/*
 * Reads tab-separated text, whose first line is a header, into a list of building records and
 * turns each record into a Building. ParseFile passes the header to GetIndexes, which finds the
 * column position of each known field by its header text ignoring case. ParseLine then splits
 * every later line and picks fields by those positions, using empty strings for columns the header
 * lacks. ToBuilding copies one parsed record onto a Building object.
 */
using System;
using System.Collections.Generic;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    /// <summary>
    /// One data row of the file, held as raw strings exactly as split from the line.
    /// </summary>
    public class BuildingFileLine
    {
        public string StoreName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string AddressName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }

        /// <summary>
        /// Copies each field one-to-one onto a new Building, without trimming or checking any
        /// value.
        /// </summary>
        public Building ToBuilding()
        {
            return new Building
            {
                FriendlyName = StoreName,
                AddressEmail = Email,
                AddressPhone= PhoneNumber,
                AddressName= AddressName,
                AddressLine1= AddressLine1,
                AddressLine2= AddressLine2,
                AddressCity= City,
                AddressState= State,
                AddressCountry= Country,
                AddressZipCode= Zip
            };
        }


        /// <summary>
        /// Requires at least one line, since lines[0] is read unconditionally. Only the store name
        /// column is mandatory; the other nine may be absent. Every line after the header becomes a
        /// record, blank lines included.
        /// </summary>
        public static List<BuildingFileLine> ParseFile(string[] lines)
        {
            Dictionary<string, int> indexes = GetIndexes(lines[0]);
            // GetIndexes always returns all ten keys, so this lookup cannot miss; -1 means no
            // header cell matched.
            if( indexes["storename"]==-1)
            {
                throw new Exception("Missing Store Name Column");
            }

            List<BuildingFileLine> retVal = new List<BuildingFileLine>();
            for (int i = 1; i < lines.Length; i++)
            {
                retVal.Add(ParseLine(lines[i], indexes));
            }

            return retVal;
        }



        /// <summary>
        /// Maps each internal key to a zero-based column index, with -1 meaning the column was not
        /// found. For example, the header "City\tStore Name" gives city 0 and storename 1.
        /// </summary>
        static Dictionary<string, int> GetIndexes(string header)
        {
            Dictionary < string, int > retVal = new Dictionary<string, int>
            {
                { "storename",-1 },
                { "email", -1 },
                { "phone", -1 },
                { "addressname", -1 },
                { "addressline1", -1 },
                { "addressline2", -1 },
                { "city", -1 },
                { "state", -1 },
                { "country", -1 },
                { "zip", -1 }
            };


            // Splits on tabs only, so a stray space or a trailing carriage return, if present,
            // keeps that name from matching any case.
            string[] names = header.Split('\t');

            for (int i = 0; i < names.Length; i++)
            {
                // Matching is exact after lowercasing. If two header cells match the same key, the
                // later column wins.
                switch (names[i].ToLower())
                {
                    // Three spellings are accepted for the store name column.
                    case "store name":
                    case "friendly (store) name":
                    case "friendly name":
                        retVal["storename"] = i;
                        break;
                    case "email":
                        retVal["email"] = i;
                        break;
                    case "phone number":
                        retVal["phone"] = i;
                        break;
                    case "address name":
                        retVal["addressname"] = i;
                        break;
                    case "address line 1":
                        retVal["addressline1"] = i;
                        break;
                    case "address line 2":
                        retVal["addressline2"] = i;
                        break;
                    case "city":
                        retVal["city"] = i;
                        break;
                    case "state":
                        retVal["state"] = i;
                        break;
                    case "country":
                        retVal["country"] = i;
                        break;
                    case "zip code":
                        retVal["zip"] = i;
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Columns not named in the header are ignored. A line with fewer tab-separated fields than
        /// a mapped index throws IndexOutOfRangeException, so a blank line fails whenever any
        /// mapped column index is above zero.
        /// </summary>
        static BuildingFileLine ParseLine(string line, Dictionary<string, int> indexes)
        {
            string[] fields = line.Split('\t');

            return new BuildingFileLine
            {
                StoreName = indexes["storename"] == -1 ? "" : fields[indexes["storename"]],
                Email = indexes["email"] == -1 ? "" : fields[indexes["email"]],
                PhoneNumber = indexes["phone"] == -1 ? "" : fields[indexes["phone"]],
                AddressName = indexes["addressname"] == -1 ? "" : fields[indexes["addressname"]],
                AddressLine1 = indexes["addressline1"] == -1 ? "" : fields[indexes["addressline1"]],
                AddressLine2 = indexes["addressline2"] == -1 ? "" : fields[indexes["addressline2"]],
                City = indexes["city"] == -1 ? "" : fields[indexes["city"]],
                State =indexes["state"] == -1 ? "" : fields[indexes["state"]],
                Country =indexes["country"] == -1 ? "" : fields[indexes["country"]],
                Zip= indexes["zip"] == -1 ? "" : fields[indexes["zip"]]
            };
        }

    }
}
