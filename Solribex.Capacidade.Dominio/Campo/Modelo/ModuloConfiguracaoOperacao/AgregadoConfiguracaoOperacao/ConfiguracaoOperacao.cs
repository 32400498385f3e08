/*
 * Models a named configuration of one operation. The operation's identity is set once by the
 * constructor and has no setter, so each configuration stays bound to the operation it was created
 * with.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao
{
    public sealed class ConfiguracaoOperacao(IdentidadeConfiguracaoOperacao identidade, IdentidadeOperacao operacao, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeConfiguracaoOperacao>(identidade, nome)
    {
        public IdentidadeOperacao Operacao { get; } = operacao;
    }

    public interface RepositorioConfiguracaoOperacao : RepositorioNomeado<ConfiguracaoOperacao, IdentidadeConfiguracaoOperacao>;
}
