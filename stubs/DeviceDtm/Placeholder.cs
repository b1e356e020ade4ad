namespace DeviceDtm
{
}
