/// <summary>
/// The kind of a mailbox row: a gift a friend sent (reciveField) or a friend's ask (RequestField).
/// </summary>
public enum TypeOfMailBoxField
{
	reciveField,
	RequestField
}
