/*
 * Changes which work front a vehicle is assigned to, or passes a null front through to the
 * vehicle. It loads the vehicle, checks that any new front exists, and applies the change on the
 * aggregate. It saves inside a unit of work only when the aggregate reports a real change, and
 * then answers with a single confirmation event. Lookup failures come back as events rather than
 * exceptions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Extensions;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoAlterarFrenteTrabalhoVeiculo : CommandHandler<AlterarFrenteTrabalhoVeiculo>
    {
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarFrenteTrabalhoVeiculo(
            RepositorioFrenteTrabalho repositorioFrenteTrabalho,
            RepositorioVeiculo repositorioVeiculo,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarFrenteTrabalhoVeiculo request, CancellationToken cancellationToken)
        {
            // A null result from Restaurar is treated as an unknown vehicle, and nothing else is
            // read or written.
            Veiculo veiculo = await repositorioVeiculo.Restaurar(
                new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();

            if (veiculo is null)
                return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));

            // An absent NovaFrenteTrabalho becomes a null identity, which is later handed as is to
            // the aggregate.
            var frenteTrabalho = request.NovaFrenteTrabalho.HasValue
                ? new Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa.IdentidadeFrenteTrabalho(request.NovaFrenteTrabalho.Value)
                : null;
            
            // Only a concrete front is checked against the repository; the null case skips the
            // lookup entirely.
            if (frenteTrabalho is not null)
            {
                bool frenteTrabalhoExiste = await repositorioFrenteTrabalho.Existe(
                    frenteTrabalho, cancellationToken).NoSync();
                if (!frenteTrabalhoExiste)
                    return Resultado.Evento(new Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos.FrenteTrabalhoNaoEncontrada(frenteTrabalho.Valor));
            }

            // The aggregate decides whether anything changed and reports it through the returned
            // events; only the in-memory vehicle is touched here.
            var eventos = veiculo.AlterarFrenteTrabalho(frenteTrabalho);

            // Assigning the front the vehicle already has yields no events and opens no unit of
            // work.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin, Salvar and Commit must run in this order on the same unit of work; if Salvar
            // throws, Commit is skipped and the exception leaves Handle.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioVeiculo.Salvar(
                    veiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the requested front, so it may carry null.
            return Resultado.Evento(new FrenteTrabalhoVeiculoAlterada(request.Identidade, request.NovaFrenteTrabalho));
        }
    }
}
