public enum ServerSourceAddress
{
	Custom = 0,
	Local = 1,
	Test = 2,
	Rel = 3,
	Metin = 4,
	Onur = 5,
	Doguhan = 6,
	Busra = 7,
	Servet = 8,
	Firat = 9,
	Omer = 10,
	MacBuilder1 = 11,
	MacBuilder3 = 12,
    RemotePC = 13,
    Vatan = 14,
    Enes = 15
}
