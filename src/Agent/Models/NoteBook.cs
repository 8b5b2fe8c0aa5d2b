/*
 * Holds one notebook's identity, title and downloadable resources, filled from a Windows.Data.Json
 * object by the second constructor. That constructor assigns each property only when its key is
 * present. Thumbnail, zip file and zip image entries come from a nested resource object. Missing
 * keys leave properties at zero, false or null, which is also all the parameterless constructor
 * provides.
 */
using System;

using Windows.Data.Json;
using Windows.Storage;
using Windows.Graphics.Imaging;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.UI.Xaml.Media;
namespace Agent.Models
{
    public class NoteBook
    {

        /// <summary>
        /// The resource-related keys are looked up in the nested resource object; the rest are
        /// looked up at the top level.
        /// </summary>
        private readonly String SectionIDKey = "section_id";
        private readonly String OwnerIdKey = "owner_id";
        private readonly String NoteIdKey = "note_id";
        private readonly String UpdatedKey = "updated";
        private readonly String TitleKey = "title";
        private readonly String AppVersionKey="app_version";
        private readonly String IsProdctionKey="isProduction";
        private readonly String IsMaleskineKey = "can_msk";

        private readonly String ResourceKey = "resource";
        private readonly String ZipFileSizeKey = "zipfile_size";
        private readonly String ZipFileKey = "zipfile";
        private readonly String ThumbnailSizeKey = "thumbnail_size";
        private readonly String ThumbnailKey = "thumbnail";

        private readonly String DiUrlKey = "di_url";
        private readonly String DiEndDateKey = "di_end_date";

        private readonly String ZipImageSizeKey = "zipimage_size";
        private readonly String ZipImageKey = "zipimage";


        /// <summary>
        /// Owner for the note
        /// </summary>
        public int Owner { get; set; }

        /// <summary>
        /// Section for the note
        /// </summary>
        public int Section { get; set; }

        /// <summary>
        /// ID for the note
        /// </summary>
        public int Note { get; set; }

        /// <summary>
        /// Title User decided title for NoteBook
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Updated is modified date for edit
        /// </summary>
        public long Updated { get; set; }

        public NoteBook() { }

        /// <summary>
        /// Null input yields an all-default object. Keys are read in a fixed order: owner, section,
        /// note, updated, title, can_msk, resource, app_version, isProduction, di_url, di_end_date.
        /// A wrong JSON type makes its getter throw, and the empty catch ends the parse there.
        /// Every later key then stays at its default, while earlier properties keep their values.
        /// </summary>
        public NoteBook(JsonObject jsonObject)
        {
            if (jsonObject != null)
            {

                try
                {
                    if (jsonObject.ContainsKey(OwnerIdKey))
                    {
                        // GetNamedNumber returns a double, so the cast drops any fraction: 12.9
                        // becomes 12.
                        Owner = (int)jsonObject.GetNamedNumber(OwnerIdKey);
                    }

                    if (jsonObject.ContainsKey(SectionIDKey))
                    {
                        Section = (int)jsonObject.GetNamedNumber(SectionIDKey);
                    }

                    if (jsonObject.ContainsKey(NoteIdKey))
                    {
                        Note = (int)jsonObject.GetNamedNumber(NoteIdKey);
                    }

                    if (jsonObject.ContainsKey(UpdatedKey))
                    {
                        // Cast to long rather than int, so a value such as 1500000000000 survives;
                        // doubles hold integers exactly up to 2^53.
                        Updated = (long)jsonObject.GetNamedNumber(UpdatedKey);
                    }

                    if (jsonObject.ContainsKey(TitleKey))
                    {
                        Title = jsonObject.GetNamedString(TitleKey);
                    }
                    if (jsonObject.ContainsKey(IsMaleskineKey))
                    {
                        // The "can_msk" key is stored in isEvvovex.
                        isEvvovex = jsonObject.GetNamedBoolean(IsMaleskineKey);
                    }
                    if (jsonObject.ContainsKey(ResourceKey))
                    {
                        // If resource is present but not an object, GetNamedObject throws, so
                        // app_version and every later key keep their defaults.
                        JsonObject rObject = jsonObject.GetNamedObject(ResourceKey);
                        if (rObject.ContainsKey(ThumbnailSizeKey))
                        {
                            // Each size and its matching string are read separately, so either can
                            // be set while the other stays unset.
                            ThumbnailSize = (long)rObject.GetNamedNumber(ThumbnailSizeKey);
                        }

                        if (rObject.ContainsKey(ThumbnailKey))
                        {
                            Thumbnail = rObject.GetNamedString(ThumbnailKey);
                        }

                        if (rObject.ContainsKey(ZipFileSizeKey))
                        {
                            ZipFileSize = (long)rObject.GetNamedNumber(ZipFileSizeKey);
                        }

                        if (rObject.ContainsKey(ZipFileKey))
                        {
                            ZipFile = rObject.GetNamedString(ZipFileKey);
                        }

                        if (rObject.ContainsKey(ZipImageSizeKey))
                        {
                            ZipImageSize = (long)rObject.GetNamedNumber(ZipImageSizeKey);
                        }

                        if (rObject.ContainsKey(ZipImageKey))
                        {
                            ZipImage = rObject.GetNamedString(ZipImageKey);
                        }

                    }

                    if (jsonObject.ContainsKey(AppVersionKey))
                    {
                        AppVersion = jsonObject.GetNamedString(AppVersionKey);
                    }

                    if (jsonObject.ContainsKey(IsProdctionKey))
                    {
                        isProduction = jsonObject.GetNamedBoolean(IsProdctionKey);
                    }

                    if (jsonObject.ContainsKey(DiUrlKey))
                    {
                        diUrl = jsonObject.GetNamedString(DiUrlKey);
                    }

                    if (jsonObject.ContainsKey(DiEndDateKey))
                    {
                        diEndDate = (long)jsonObject.GetNamedNumber(DiEndDateKey);
                    }

                }
                catch (System.Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Set only from the can_msk key in the constructor.
        /// </summary>
        public bool isEvvovex { get; set; }
        public string Thumbnail { get; set; }
        public long ThumbnailSize { get; set; }

        public string ZipImage { get; set; }
        public long ZipImageSize { get; set; }

        public string ZipFile { get; set; }
        public long ZipFileSize { get; set; }

        public bool isProduction { get; set; }
        /// <summary>
        /// 디지털창작소 .url 디바이스내 위치
        /// </summary>
        public string diUrl { get; set; }
        /// <summary>
        /// 만료일. EOD 기준의 timestamp
        /// </summary>
        public long diEndDate { get; set; }
        /// <summary>
        /// Stays null unless app_version is present and holds a string.
        /// </summary>
        public string AppVersion { get; set; }

    }
}
