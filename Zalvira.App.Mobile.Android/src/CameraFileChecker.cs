/*
 * Queries the device's shared image store for photos taken at or after a given time and wraps each
 * match as a CameraFileCheckerImage holding three deferred actions: get its path, open an input
 * stream over its content, and delete it. The query, column lookup and list building run eagerly
 * inside the cursor's using block. The lambdas capture the content URI and the current activity,
 * and they run only when the caller invokes them.
 */
using Zalvira.UI;
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Android.Widget;
using Plugin.CurrentActivity;

namespace Zalvira.App.Mobile.Android
{
    public class CameraFileChecker : ICameraFileChecker
    {
        private int DELETE_REQUEST_CODE = 256;

        public List<CameraFileCheckerImage> GetFilesCreatedAfter(DateTime createdDate)
        {
            string[] projection = new string[]
            {
                MediaStore.Images.Media.InterfaceConsts.Id,
                MediaStore.Images.Media.InterfaceConsts.DateTaken
            };

            // Converts the time to milliseconds since 1970-01-01, the unit the date-taken column
            // is compared in; for example, one second past midnight on that day gives 1000, so the
            // selection becomes date-taken >= 1000.
            long timeSince = (long)(createdDate - new DateTime(1970, 1, 1)).TotalMilliseconds;

            string selection = $"{MediaStore.Images.Media.InterfaceConsts.DateTaken} >= ?";
            string[] selectionArgs = new string[] { timeSince.ToString() };
            // Ascending order means the returned list runs from the oldest matching photo to the
            // newest.
            string sortOrder = $"{MediaStore.Images.Media.InterfaceConsts.DateTaken} ASC";

            var context = CrossCurrentActivity.Current.Activity;

            using (ICursor cursor = context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, projection, selection, selectionArgs, sortOrder))
            {
                // GetColumnIndexOrThrow throws straight away if a column is absent, rather than
                // returning -1 and failing later on a read.
                int idColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Id);
                int createdDateColumn = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.DateTaken);

                var result = new List<CameraFileCheckerImage>();
                
                while (cursor.MoveToNext())
                {
                    var id = cursor.GetLong(idColumn);
                    // Appending the row id to the collection URI gives a content URI that
                    // addresses this one image for streaming or deleting.
                    var contentUri = ContentUris.WithAppendedId(
                                        MediaStore.Images.Media.ExternalContentUri,
                                        id);
                    result.Add(new CameraFileCheckerImage(
                            () => contentUri.Path,
                            () => context.ContentResolver.OpenInputStream(contentUri),
                            () =>
                            {
                                try
                                {
                                    // On Android 11 (R) and later, a delete request intent is
                                    // started and identified by DELETE_REQUEST_CODE; the direct
                                    // Delete call below runs on every version.
                                    if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                                    {
                                        var deleteRequest = MediaStore.CreateDeleteRequest(context.ContentResolver, new List<global::Android.Net.Uri> { contentUri });
                                        context.StartIntentSenderForResult(deleteRequest.IntentSender, DELETE_REQUEST_CODE, null, 0, 0, 0);
                                    }
                                    // Any exception from either call is caught and dropped, so
                                    // invoking the delete action always returns normally.
                                    context.ContentResolver.Delete(contentUri, null, null);
                                }
                                catch (Exception)
                                {
                                }
                            }));
                }
                return result;
            }
        }
    }
}
