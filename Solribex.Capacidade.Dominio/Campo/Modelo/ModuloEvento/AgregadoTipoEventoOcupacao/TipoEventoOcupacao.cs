/*
 * Models an occupation event type as a named aggregate that also carries a productive or
 * unproductive classification, which changes only through AlterarClassificacao.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao
{
    public sealed class TipoEventoOcupacao(IdentidadeTipoEventoOcupacao identidade, NomeEntidade nome, ClassificacaoTipoEventoOcupacao classificacao)
        : AgregadoNomeado<IdentidadeTipoEventoOcupacao>(identidade, nome)
    {
        public ClassificacaoTipoEventoOcupacao Classificacao { get; private set; } = classificacao;

        /// <summary>
        /// Hands the current and new classification and a setter to Alteracao.Aplicar and returns
        /// its events; the private setter makes this lambda the only write path after construction.
        /// </summary>
        public DomainEventCollection AlterarClassificacao(ClassificacaoTipoEventoOcupacao novaClassificacao) =>
            Alteracao.Aplicar(Classificacao, novaClassificacao, valor => Classificacao = valor);
    }

    public interface RepositorioTipoEventoOcupacao : RepositorioNomeado<TipoEventoOcupacao, IdentidadeTipoEventoOcupacao>;
}
