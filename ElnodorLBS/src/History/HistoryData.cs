namespace Elnodor.LBS.History
{
}
