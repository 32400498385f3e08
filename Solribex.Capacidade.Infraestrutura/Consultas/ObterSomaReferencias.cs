using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    /// <summary>The ObterSomaReferencias* handlers, one file a module: how many rows hold an aggregate's identity.</summary>
    internal sealed partial class ObterSomaReferencias(BancoDados banco)
    {
        /// <summary>The rows, in every "tabela.coluna" named, whose column holds the identity.</summary>
        private Task<int> Contar(int identidade, CancellationToken cancellationToken, params string[] referencias) =>
            banco.Consultar<int>("select 0" + string.Concat(referencias.Select(referencia => referencia.Split('.')).Select(partes =>
                $" + (select count(*) from {partes[0]} where {partes[1]} = @identidade)::int")), new { identidade }, cancellationToken);
    }
}
