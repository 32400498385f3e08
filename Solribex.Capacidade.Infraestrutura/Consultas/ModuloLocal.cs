/*
 * Counts the rows that point at a fazenda, bloco or talhao identity. A fazenda is counted through
 * the bloco table and a bloco through the talhao table. A talhao is counted through missao and
 * receita_missao.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasFazenda, SomaReferenciasFazenda>,
        QueryHandler<ObterSomaReferenciasBloco, SomaReferenciasBloco>,
        QueryHandler<ObterSomaReferenciasTalhao, SomaReferenciasTalhao>
    {
        /// <summary>
        /// Only blocos that name the fazenda directly are counted; talhao rows inside those blocos
        /// are not reached, since no join is made.
        /// </summary>
        public async Task<SomaReferenciasFazenda> Handle(ObterSomaReferenciasFazenda request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "bloco.fazenda").NoSync());

        /// <summary>
        /// Counts talhao rows whose bloco column equals the identity.
        /// </summary>
        public async Task<SomaReferenciasBloco> Handle(ObterSomaReferenciasBloco request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "talhao.bloco").NoSync());

        /// <summary>
        /// Two subqueries are summed; for example, 3 missao rows and 5 receita_missao rows give 8.
        /// </summary>
        public async Task<SomaReferenciasTalhao> Handle(ObterSomaReferenciasTalhao request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "missao.talhao", "receita_missao.talhao").NoSync());
    }
}
