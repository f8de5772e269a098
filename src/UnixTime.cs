using System;

/// <summary>
/// DateTime to and from seconds since 1970-01-01 00:00, for the saved form of times. The time is
/// taken as it stands (the game keeps its clock in JST), so a round trip gives the same time.
/// </summary>
public static class UnixTime
{
	private static readonly DateTime UNIX_EPOCH = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified );

	public static long ToUnixTime( DateTime time )
	{
		return (long)( DateTime.SpecifyKind( time, DateTimeKind.Unspecified ) - UNIX_EPOCH ).TotalSeconds;
	}

	public static DateTime FromUnixTime( long unixTime )
	{
		return UNIX_EPOCH.AddSeconds( unixTime );
	}
}
