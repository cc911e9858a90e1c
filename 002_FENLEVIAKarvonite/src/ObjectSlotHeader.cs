/*
 * Converts a slot header to and from text of four '|'-separated invariant-culture fields:
 * identity, class id, tracking mode as its integer value, and version. Example: AsString(7, 3, a
 * mode whose value is 1, 2) gives "7|3|1|2". Parse splits on '|' and reads the tokens by position.
 * It accepts a mode name or number in any case, throws IndexOutOfRangeException when fewer than
 * four tokens exist and FormatException on non-numeric ones, and ignores any extra tokens.
 */
using System;
using System.Globalization;

namespace FENLEVIA.Karvonite
{
	internal struct ObjectSlotHeader
	{
		private static readonly char[] separatorArg = new char[] { '|' };

		internal readonly int ClassId;
		internal readonly int ObjectIdentity;
		internal readonly ObjectTrackingMode TrackingMode;
		internal readonly int Version;

		internal ObjectSlotHeader(int objectIdentity, int classId, ObjectTrackingMode trackingMode, int version)
		{
			this.ObjectIdentity = objectIdentity;
			this.ClassId = classId;
			this.TrackingMode = trackingMode;
			this.Version = version;
		}

		internal static string AsString(int identity, int classId, ObjectTrackingMode trackingMode, int version)
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0}|{1}|{2}|{3}",
				identity,
				classId,
				(int)trackingMode,
				version);
		}

		internal static ObjectSlotHeader Parse(string value)
		{
			string[] tokens = value.Split(ObjectSlotHeader.separatorArg);
			int objectIdentity = Int32.Parse(tokens[0], CultureInfo.InvariantCulture);
			int classId = Int32.Parse(tokens[1], CultureInfo.InvariantCulture);
			ObjectTrackingMode trackingMode = (ObjectTrackingMode)Enum.Parse(typeof(ObjectTrackingMode), tokens[2], true);
			int version = Int32.Parse(tokens[3], CultureInfo.InvariantCulture);
			return new ObjectSlotHeader(objectIdentity, classId, trackingMode, version);
		}

		public override string ToString()
		{
			return ObjectSlotHeader.AsString(this.ObjectIdentity, this.ClassId, this.TrackingMode, this.Version);
		}
	}
}
