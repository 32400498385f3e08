// The use cases only import this namespace, so it just has to exist.
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloUsuario
{
    public static class ModuloUsuario;
}
