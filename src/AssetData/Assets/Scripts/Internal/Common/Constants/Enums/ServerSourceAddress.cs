/// <summary>
/// Server source choices, each pinned to an explicit value from 0 to 15, so reordering members
/// keeps their numbers.
/// </summary>
public enum ServerSourceAddress
{
	CustomAddress = 0,
	Local = 1,
	Test = 2,
	Rel = 3,
	Calrador = 4,
	Torvoro = 5,
	Ralnorel = 6,
	Lorverix = 7,
	Servet = 8,
	Firat = 9,
	Omer = 10,
	MacBuilder1 = 11,
	MacBuilder3 = 12,
    RemotePC = 13,
    Nordadex = 14,
    Enes = 15
}
