namespace VALNEVIK.Huxley.API.Upgrader
{

}
