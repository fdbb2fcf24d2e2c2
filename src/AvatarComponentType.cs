// The parts of an avatar; their names are parsed from object names and strings.
public enum AvatarComponentType
{
	body,
	eyes,
	hair,
	nose,
	mouth,
	beard,
	eyebrows,
	top,
	bottom,
	shoes,
	glasses,
	necklaces,
	dresses,
	overtop,
	hat,
	handbags
}
