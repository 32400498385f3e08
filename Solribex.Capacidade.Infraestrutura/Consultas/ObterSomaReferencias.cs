using Dapper;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    /// <summary>The ObterSomaReferencias* handlers, one file a module: how many rows hold an aggregate's identity.</summary>
    internal sealed partial class ObterSomaReferencias(BancoDados banco)
    {
        /// <summary>The rows, in every "tabela.coluna" named, whose column holds the identity.</summary>
        private Task<int> Contar(int identidade, CancellationToken cancellationToken, params string[] referencias) =>
            Contar([identidade], cancellationToken, referencias);

        /// <summary>The rows, in every "tabela.coluna1.coluna2..." named, whose columns hold the parts of a composite identity, in order.</summary>
        private Task<int> Contar(int[] partes, CancellationToken cancellationToken, params string[] referencias)
        {
            var parametros = new DynamicParameters();
            for (var i = 0; i < partes.Length; i++) parametros.Add("parte" + i, partes[i]);
            var contagens = referencias.Select(referencia => referencia.Split('.')).Select(nomes =>
                $" + (select count(*) from {nomes[0]} where {string.Join(" and ", nomes.Skip(1).Select((coluna, i) => $"{coluna} = @parte{i}"))})::int");
            return banco.Consultar<int>("select 0" + string.Concat(contagens), parametros, cancellationToken);
        }
    }
}
