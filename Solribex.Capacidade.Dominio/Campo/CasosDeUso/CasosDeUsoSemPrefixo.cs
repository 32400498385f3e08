// Compiled into the use-case assembly (src/).
namespace Capacidade.Dominio.Campo.CasosDeUso
{
    /// <summary>Some contract use cases import this namespace, without the Solribex prefix, and use nothing of it: it has to exist.</summary>
    internal static class CasosDeUsoSemPrefixo;
}
