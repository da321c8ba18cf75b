/*
 * Describes one piece of media attached to either an item or a project: its identity (MediaId,
 * AssociatedId, AssociationType), where it is stored, its type and its raw bytes. The constructors
 * build an instance from an item id, from a project media source, or from another MediaItem, which
 * can be retyped, copied for thumbnail work or turned into a derived thumbnail. FileOrUrl is a
 * single string that serves as file name, description and drawing file, and it feeds the Extension
 * and Revit checks. For example, Extension gives ".pdf" for "a\b.pdf", but "" for "v1.2\readme",
 * where the last dot comes before the last separator. Instances sort by associated id, then Index,
 * then media type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;
using QuoteNetDBEntity;
using Newtonsoft.Json;

namespace SoltaRia
{
    public class MediaItem : IComparable<MediaItem>, IMediaAssociation
    {
        // The actual content of the Media
        public byte[] Content;
        public bool IsArchived;
        public bool IsModified;
        /// <summary>
        /// Skipped by JSON, so FileOrUrl, and with it FileName, Description, DrawingFile, Extension
        /// and IsRevitFile, is null after deserialization unless it is set again.
        /// </summary>
        [JsonIgnore] 
        public string FileOrUrl;
        /// <summary>
        /// Also not serialized, and not used by CompareTo, which orders by Index.
        /// </summary>
        [JsonIgnore]
        public int SortOrder;
        public DateTime UploadedAt;
        public List<IItemProvider> Providers;
        public bool IsDerived;

        public Guid MediaId { get; set; }
        public string Location { get; set; }
        public string Rank { get; set; }
        public int Sequence { get; set; }
        public MediaAssociationType AssociationType { get; set; } // Project or Item
        public Guid AssociatedId { get; set; }
        public EnumMediaType MediaType { get; set; }
        public byte[] MediaData { get; set; }
        public EnumSubType SubType { get; set; }
        public int Index { get; set; }

        // FileOrUrl holds the file name, URL or description (IProjectMediaSource.DescrFileOrURL).
        string IMediaAssociation.FileName => FileOrUrl;
        string IMediaAssociation.Description => FileOrUrl;
        Guid IMediaAssociation.AssociationId => AssociatedId;

        /// <summary>
        /// Extension of FileOrUrl, e.g. ".pdf"; "" when there is none.
        /// </summary>
        [JsonIgnore]
        public string Extension => FileOrUrl == null || FileOrUrl.LastIndexOf('.') <= Math.Max(FileOrUrl.LastIndexOf('\\'), FileOrUrl.LastIndexOf('/')) ? "" : FileOrUrl.Substring(FileOrUrl.LastIndexOf('.'));

        public MediaItem() { }
        /// <summary>
        /// Links the media to an item; MediaId, Location and MediaType keep their defaults.
        /// </summary>
        public MediaItem(Guid itemId)
        {
            AssociationType = MediaAssociationType.Item;
            AssociatedId = itemId;
        }
        public MediaItem(Guid itemId, string location, Guid mediaId, EnumMediaType mediaType)
        {
            AssociationType = MediaAssociationType.Item;
            AssociatedId = itemId;
            Location = location;
            MediaId = mediaId;
            MediaType = mediaType;
        }
        /// <summary>
        /// Copies only the identity and Location of the source. FileOrUrl, Index and the data are
        /// not copied, and the given type replaces the source's type.
        /// </summary>
        public MediaItem(MediaItem source, EnumMediaType mediaType)
        {
            AssociatedId = source.AssociatedId;
            AssociationType = source.AssociationType;
            Location = source.Location;
            MediaId = source.MediaId;
            MediaType = mediaType;
        }
        public MediaItem(IProjectMediaSource projectMedia, Guid projectId)
        {
            // AssociatedId takes the project media's MediaLinkId, not projectId. projectId only
            // appears in Location, as "Project\" followed by the hyphenated 36-character Guid
            // text.
            AssociationType = MediaAssociationType.Project;
            AssociatedId = projectMedia.MediaLinkId;
            MediaId = projectMedia.MediaId;
            MediaType = (EnumMediaType)projectMedia.MediaType;
            FileOrUrl = projectMedia.DescrFileOrURL;
            Location = "Project\\" + projectId.ToString();
        }
        // copy for thumbnails
        public MediaItem(MediaItem media)
        {
            // Copies identity, Location, Index and FileOrUrl but no MediaData or Content, so the
            // copy carries no bytes.
            AssociationType = media.AssociationType;
            AssociatedId = media.AssociatedId;
            MediaId = media.MediaId;
            MediaType = media.MediaType;
            Location = media.Location;
            Index = media.Index;
            FileOrUrl = media.FileOrUrl;
        }
        // copy as thumbnail
        public MediaItem(MediaItem media, byte[] thumbnail)
        {
            // AssociationType and AssociatedId are not copied here, so a thumbnail keeps their
            // default values. Cutsheet and Warranty sources are typed PictureFromPDF, and every
            // other type stays unchanged.
            MediaId = media.MediaId;
            MediaType = media.MediaType;
            if (media.MediaType == EnumMediaType.Cutsheet || media.MediaType == EnumMediaType.Warranty)
                MediaType = EnumMediaType.PictureFromPDF;
            Location = media.Location;
            MediaData = thumbnail;
            IsDerived = true;
            FileOrUrl = media.FileOrUrl;
        }
        [JsonIgnore]
        public string DrawingFile
        {
            get
            {
                // Only Symbol and Cutsheet media expose FileOrUrl here. Other types read null, and
                // the setter silently ignores them, so MediaType must be set before DrawingFile.
                if (MediaType != EnumMediaType.Symbol && MediaType != EnumMediaType.Cutsheet)
                    return null;
                return FileOrUrl;
            }
            set
            {
                if (MediaType != EnumMediaType.Symbol && MediaType != EnumMediaType.Cutsheet)
                    return;
                FileOrUrl = value;
            }
        }

        [JsonIgnore]
        public byte MediaTypeCode
        {
            // Write-only. It casts the byte to the enum with no range check and always forces the
            // association to Item.
            set
            {
                MediaType = (EnumMediaType)value;
                AssociationType = MediaAssociationType.Item;
            }
        }

        [JsonIgnore]
        public bool IsRevitFile
        {
            get
            {
                // Matching is case- and trailing-space-insensitive, so "Model.RVT " counts. Unlike
                // Extension, path separators are not checked, so "x.rvt\file" also counts.
                if (!FileOrUrl.IsBlank())
                {
                    if (FileOrUrl.LastIndexOf(".") > 0)
                    {
                        string extension = FileOrUrl.Substring(FileOrUrl.LastIndexOf(".")).ToLower().Trim();
                        // A dot at index 0 is not taken as an extension.
                        if (extension == ".rvt" || extension == ".rfa" || extension == ".rft")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        int IComparable<MediaItem>.CompareTo(MediaItem other)
        {
            // Throws if other is null. Two items with the same AssociatedId, Index 2 and the same
            // type compare as equal even when their MediaIds differ.
            int result = AssociatedId.CompareTo(other.AssociatedId);
            if (result == 0)
                result = Index.CompareTo(other.Index);
            if (result == 0)
                result = MediaType.CompareTo(other.MediaType);
            // MediaId breaks ties only when both indexes are 0.
            if (result == 0 && Index==0 && other.Index==0)
                result = MediaId.CompareTo(other.MediaId);
            return result;
        }
    }
}
